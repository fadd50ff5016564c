/*
 * Test harness for cached network responses. Start registers a minimal set of services: updatable,
 * encrypted user preferences, a network service pointed at a local HTTP address, and score. It
 * then sends one request with this object as handler. Update ticks the updatable service, which
 * pumps the network service, for the first ten frames only. Both the cached and the live responses
 * print each rank element's integer value with the level time, so the arrival order can be
 * compared.
 */
using commons.network;
using commons.network.http;
using commons.services;
using commons.utils;
using game.services;
using game.services.network;
using game.services.networkScore;
using UnityEngine;
using unity.uCommons.network.http;
using unity.uCommons.services;
using System.Xml;

public class TestWWWCache : MonoBehaviour, ResponseHandler
{
	private UpdatableService _updatableService;
	
	private int index=0;
	
	private void Start()
	{
		// Init
		InitializeServices();
		
		// Test
		Test();
	}
	
	public void InitializeServices()
	{
		// Framework
		_updatableService = new UpdatableService();
		ServiceRepository.RegisterService<UpdatableService>(_updatableService);

		// User Preferences
		UserPreferenceService upService = new UnityUserPreferenceService();
		// Wraps the Unity preference store so that values pass through the encrypted service
		// before storage.
		upService = new EncryptedUserPreferenceService(upService);
		ServiceRepository.RegisterService<UserPreferenceService>(upService);
		
		// Network
		NetworkService networkService = new DefaultNetworkService(new HttpRequestSender(new UnityHttpRequestFactory(), "http://127.0.0.1:8887/"));
		ServiceRepository.RegisterService<NetworkService>(networkService);
		// The network service is only advanced when _updatableService.Update runs from this
		// component's Update.
		_updatableService.AddUpdatable(networkService);
		ServiceRepository.RegisterService<NetworkScoreService>(new NetworkScoreService());
		
		// Set only after every service above is registered.
		ServiceRepository.initialized = true;
	}
	
	void Update()
	{
		// index counts ticked frames. After ten frames the updatable service is no longer advanced
		// here.
		if (index < 10)
		{
			print("Time before request : " + Time.timeSinceLevelLoad);
			_updatableService.Update();
			index++;			
		}
	}
	
    public void Test()
    {
        NetworkRequest request = new NetworkRequest("test.xml#");
        NetworkService networkService = ServiceRepository.GetService<NetworkService>();
        networkService.SendRequest(request, this, true);
    }
	
	#region responsehandler imp
	
	public void OnError(string message)
	{
		print("OnError : " + message);
	}
	
	public void OnSuccess(XmlReader reader)
	{
		print("Time to have request response : " + Time.timeSinceLevelLoad);
		
		// ReadElementContentAsInt throws if a rank element's text is not an integer.
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element
				&& reader.Name == "rank")
			{
				print("OnSuccess : " + reader.ReadElementContentAsInt());
			}
		}
	}
	
	public void OnCache(XmlReader reader)
	{
		print("Time to have cache : " + Time.timeSinceLevelLoad);
	
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element
				&& reader.Name == "rank")
			{
				print("OnCache : " + reader.ReadElementContentAsInt());
			}
		}
	}
	#endregion
}
