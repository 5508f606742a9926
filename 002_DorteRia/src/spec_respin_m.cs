/// <summary>The retry wheel: the honey price of a spin and the reward (EnumSpinReward) on each slot.</summary>
public class spec_respin_m
{
    public int price;
    public int[] wheel;
}
