using Xunit;

// The game and the Unity stand-in keep static state (objects, scenes, clock, prefs): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
