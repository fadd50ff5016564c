/*
 * Hands its own camera to the registered HUDService on Awake.
 */
using game.services;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class HUDCamera : MonoBehaviour
{
    void Awake()
    {
        ServiceRepository.GetService<HUDService>().hudCamera = GetComponent<Camera>();
    }
}
