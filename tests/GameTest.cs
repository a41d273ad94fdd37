// The base of every test: an empty world with its own saved data, the tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset(dataPath);
	}

	public virtual void Dispose()
	{
		Assert.Empty(EngineHost.Errors);
		Directory.Delete(dataPath, true);
	}
}
