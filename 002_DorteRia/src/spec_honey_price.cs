/// <summary>One honey pack of the store, as the schema reply sends it.</summary>
public class spec_honey_price
{
    public int hid;
    public string h_grp;
    public string honey;
    public string price;
    public string discount_rate;
    public string origin_honey;
    public string image_url;
    public string on_sale;
}
