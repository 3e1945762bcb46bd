using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The base of every test: a fresh engine stand-in with the example's scene loader, and frames.
/// </summary>
public abstract class Play : IDisposable
{
	protected Play()
	{
		Engine.Reset();
		Engine.SceneLoader = Scenes.Load;
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	/// <summary>Plays n frames of 0.02 s.</summary>
	protected static void Frames(int n)
	{
		Engine.Tick(0.02f, n);
	}

	/// <summary>A scene of the given parts; their Awake runs once all are built.</summary>
	protected static void Build(Action parts)
	{
		Engine.BuildScene(parts);
	}

	/// <summary>No script threw.</summary>
	protected static void NoErrors()
	{
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}
}
