// The base of every test: an empty world with its own saved data, the tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	// Next to the build, as test runs of other checkouts may clear theirs at the same time.
	static readonly string root = Path.Combine(AppContext.BaseDirectory, "game-tests");
	protected readonly string dataPath = Path.Combine(root, Guid.NewGuid().ToString("N"));

	static GameTest()
	{
		if (Directory.Exists(root))
			Directory.Delete(root, true);
	}

	protected GameTest()
	{
		Host.Reset(dataPath);
	}

	// No script threw during the test.
	public virtual void Dispose()
	{
		Assert.Empty(EngineHost.Errors);
	}
}
