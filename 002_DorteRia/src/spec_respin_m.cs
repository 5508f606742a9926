public class spec_respin_m
{
}
