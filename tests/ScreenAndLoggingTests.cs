// Screen fitting and logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using commons.logging;
using commons.network;
using UnityEngine;
using Xunit;

public class ScreenAndLoggingTests : GameTest {
	/// <summary>
	/// Aspect ratios are about 1.78 (Wide), 1.33 (Standard) and 1.5 (Tall).
	/// </summary>
	private static readonly Texture Wide = new Texture2D(1920, 1080), Standard = new Texture2D(1024, 768), Tall = new Texture2D(960, 640);

	private static Texture SplashFor(int width, int height) {
		EngineHost.screenWidth = width;
		EngineHost.screenHeight = height;
		var material = new Material((Shader)null);
		Build<SplashScreenSelector>("Splash", splash => {
			splash.material = material;
			splash.splashScreens = new List<Texture> { Wide, Standard, Tall };
		});
		return material.mainTexture;
	}

	private static UIAtlas AtlasFor(int height, UIAtlas low, UIAtlas high) {
		EngineHost.screenHeight = height;
		// The selector writes its choice into the reference atlas's replacement, which is what
		// this helper returns.
		UIAtlas reference = new GameObject("Reference").AddComponent<UIAtlas>();
		Build<UIAtlasSelector>("Atlas", selector => {
			selector.referenceAtlas = reference;
			selector.lowResAtlas = low;
			selector.highResAtlas = high;
		});
		return reference.replacement;
	}

	/// <summary>
	/// The widget's texture is 200 by 100, a ratio of 2, so the unlocked axis is rescaled from the
	/// locked one after one frame.
	/// </summary>
	private static Vector3 Locked(AspectRatioLock.LockedDimension dimension, Vector3 scale) {
		AspectRatioLock widget = Build<AspectRatioLock>("Widget", ratioLock => {
			ratioLock.GetComponent<UIWidget>().mainTexture = new Texture2D(200, 100);
			ratioLock.lockedDimension = dimension;
			ratioLock.transform.localScale = scale;
		});
		Frames(1);
		return widget.transform.localScale;
	}

	[Fact]
	public void SplashAtlasAndWidgetsFitTheScreen() {
		Assert.Same(Standard, SplashFor(1024, 768));
		UIAtlas low = new GameObject("Low").AddComponent<UIAtlas>(), high = new GameObject("High").AddComponent<UIAtlas>();
		// A height of 480 still picks the low-resolution atlas, and 481 picks the high-resolution
		// one.
		Assert.Equal(new[] { low, high }, new[] { AtlasFor(480, low, high), AtlasFor(481, low, high) });
		// The height of 100 is kept and the width becomes 2 * 100 = 200.
		Assert.Equal(new Vector3(200f, 100f, 1f), Locked(AspectRatioLock.LockedDimension.Height, new Vector3(50f, 100f, 1f)));
	}

	[Fact]
	public void SplashNeverNarrowerThanTheScreenAndWidthCanBeLocked() {
		// Narrower by less than 1%, by more (a narrower texture is nearer), and a screen wider than all.
		Assert.Equal(new[] { Tall, Wide, Wide }, new[] { SplashFor(1204, 800), SplashFor(1240, 800), SplashFor(2400, 1000) });
		// The width of 100 is kept and the height becomes 100 / 2 = 50.
		Assert.Equal(new Vector3(100f, 50f, 1f), Locked(AspectRatioLock.LockedDimension.Width, new Vector3(100f, 10f, 1f)));
	}

	[Fact]
	public void LoggerEntriesReachEveryAppenderWithLevelAndCategory() {
		Logger logger = LoggerManager.GetLogger(typeof(NetworkRequest));
		// Loggers are cached per type, so the same type returns the same instance and another type
		// returns another.
		Assert.Same(logger, LoggerManager.GetLogger(typeof(NetworkRequest)));
		Assert.NotSame(logger, LoggerManager.GetLogger(typeof(NetworkRequestSender)));
		// The private appender list is read so that the finally block can take the added appenders
		// out again and leave later tests' logging as it was.
		var appenders = (List<Appender>)typeof(LoggerManager).GetField("s_appenders", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		var added = new Appender[] { new ConsoleAppender(), new UnityLogAppender(), new NGUILoggerAppender() };
		TextWriter stdout = Console.Out, stderr = Console.Error;
		StringWriter output = new StringWriter(), errors = new StringWriter();
		Console.SetOut(output);
		Console.SetError(errors);
		try {
			foreach (Appender appender in added) {
				LoggerManager.AddAppender(appender);
			}
			logger.Warn("wind rising");
			logger.Error("mast broken", new InvalidOperationException("boom"));
		} finally {
			Console.SetOut(stdout);
			Console.SetError(stderr);
			foreach (Appender appender in added) {
				appenders.Remove(appender);
			}
		}
		// Digits, then the level in brackets, the class name, two spaces and the message, and for
		// an error the exception type and message follow on the next line.
		const string warning = @"\d+ \[WARN\] NetworkRequest  wind rising", error = @"\d+ \[ERROR\] NetworkRequest  mast broken\nInvalidOperationException : boom";
		Assert.Matches("(?m)^" + warning + "$", output.ToString());
		Assert.Matches("(?m)^" + error, output.ToString());
		// The console appender writes plain lines, and the Unity log appender's prefixed warning
		// also lands on standard output, while its error line goes to standard error.
		Assert.Matches("(?m)^Warning: " + warning + "$", output.ToString());
		Assert.Matches("^Error: " + error, errors.ToString());
		// The on-screen debug list ends with the warning and then the error.
		Assert.Matches("^" + warning + "$", NGUIDebug.lines[NGUIDebug.lines.Count - 2]);
		Assert.Matches("^" + error, NGUIDebug.lines[NGUIDebug.lines.Count - 1]);
	}
}
