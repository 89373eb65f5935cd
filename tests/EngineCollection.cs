using Xunit;

// The engine stand-in, PlayerPrefs and the game's statics are process-wide: these tests run one at a time.
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection {}
