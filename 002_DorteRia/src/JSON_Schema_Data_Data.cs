public class JSON_Schema_Data_Data
{
}
