// Shared by the tests: a clean engine, service repository and preferences file for each test, the
// services started as EntryPoint starts them, scene objects built inactive then woken, and the score
// server stand-in on a free loopback port.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using game.services;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	private static readonly string _prefsFolder = Path.Combine(Path.GetTempPath(), "sailing-tests-" + Process.GetCurrentProcess().Id);
	private static readonly int _serverPort = FreePort();
	private Process _server;

	static GameTest() {
		// utils.NetworkConstants.GAME_SERVER_URL reads this once: the score server stand-in's port for all tests.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + _serverPort + "/");
	}

	protected GameTest() {
		Clean();
		Directory.CreateDirectory(_prefsFolder);
		Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", Path.Combine(_prefsFolder, Guid.NewGuid() + ".txt"));
	}

	public void Dispose() {
		Clean();
		if (_server != null) {
			_server.Kill();
			_server.WaitForExit();
		}
	}

	// Clears the engine, its tables and the services; the preferences file stays.
	protected static void Clean() {
		EngineHost.Reset();
		EngineHost.levels.Clear();
		EngineHost.resources.Clear();
		var services = (Dictionary<Type, Service>)typeof(ServiceRepository).GetField("s_services", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		services.Clear();
		ServiceRepository.initialized = false;
	}

	// Starts the services through EntryPoint, stepping frames until it has registered them all.
	protected static EntryPoint StartGame() {
		var entryPoint = new GameObject("EntryPoint").AddComponent<EntryPoint>();
		while (!ServiceRepository.initialized) {
			EngineHost.Step();
		}
		// WWWHttpRequest's answer cache is static: empty it, so that each test starts with none cached.
		object cache = typeof(unity.uCommons.network.http.WWWHttpRequest).GetField("_cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		((System.Collections.Hashtable)cache.GetType().GetField("_dictionnary", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cache)).Clear();
		return entryPoint;
	}

	// Builds an inactive object with the components, lets the caller set their fields, then wakes it.
	protected static T Build<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component {
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) {
			go.transform.parent = parent;
		}
		T component = go.AddComponent<T>();
		if (setup != null) {
			setup(component);
		}
		go.SetActive(true);
		return component;
	}

	// A button whose background colour tween ends its click.
	protected static MenuButton Button(string name, Transform parent = null) {
		return Build<MenuButton>(name, b => b.background = b.gameObject.AddComponent<UISprite>(), parent);
	}

	protected static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			EngineHost.Step();
		}
	}

	private static int FreePort() {
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// Starts a fresh score server stand-in, empty, on the port GAME_SERVER_URL names; it stops with the test.
	protected void StartScoreServer() {
		string dll = Path.Combine(AppContext.BaseDirectory, "ScoreServer.dll");
		_server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + _serverPort) { RedirectStandardOutput = true });
		_server.StandardOutput.ReadLine();
	}
}
