using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The engine stand-in is one process-wide scene, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene with a data folder of its own.</summary>
public abstract class EngineTest : IDisposable {
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected EngineTest() {
		Host.Reset();
		Host.LogToConsole = false;
		Host.DataPath = dataPath;
	}

	public virtual void Dispose() {
		Host.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}
