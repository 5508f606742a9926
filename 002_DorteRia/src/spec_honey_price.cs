public class spec_honey_price
{
}
