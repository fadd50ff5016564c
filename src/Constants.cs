/*
 * Holds the game's build constants on the "ConstantContainer" resource, read by ConstantsService.
 */
using UnityEngine;

public class Constants : MonoBehaviour {

    public string versionNumber;
}
