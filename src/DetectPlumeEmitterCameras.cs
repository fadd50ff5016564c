/*
 * Fills in a sibling plume emitter's cameras whenever the HUD service reports a new HUD camera.
 * Only unset cameras are filled, so cameras assigned in the inspector are kept.
 */
using UnityEngine;
using game.services;

[RequireComponent (typeof(PlumeEmitter))]
public class DetectPlumeEmitterCameras : MonoBehaviour
{
	private PlumeEmitter _plumeEmitter;
	
	private void Awake()
	{
		// Subscribes before the emitter is cached; the matching unsubscribe in OnDestroy goes
		// through the same service.
		ServiceRepository.GetService<HUDService>().onHUDCameraChanged += OnHUDCameraChanged;
		_plumeEmitter = GetComponent<PlumeEmitter>();
	}
	
	private void OnDestroy()
	{
		ServiceRepository.GetService<HUDService>().onHUDCameraChanged -= OnHUDCameraChanged;
	}
	
	private void OnHUDCameraChanged(Camera hudCamera)
	{
		if (_plumeEmitter.referenceCamera == null)
		{
			// The main camera serves as the reference camera that plume world positions are
			// projected through.
			_plumeEmitter.referenceCamera = Camera.main;
		}

		if (_plumeEmitter.renderCamera == null)
		{
			_plumeEmitter.renderCamera = hudCamera;
		}
	}
}
