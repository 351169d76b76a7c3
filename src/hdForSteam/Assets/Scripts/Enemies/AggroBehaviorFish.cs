/// <summary>
/// An enum with two values, Default and Poisson, and no behaviour.
/// </summary>
public enum AggroBehaviorFish { Default, Poisson }
