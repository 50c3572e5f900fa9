/// <summary>
/// An open graph entry: url, title, description, image, five parameters, a referral key and an
/// unlock level.
/// </summary>
[System.Serializable]
public class PacketDataOpenGraph
{
	public int num;
	public string url;
	public string og_title;
	public string og_desc;
	public string og_img;
	public string param_1;
	public string param_2;
	public string param_3;
	public string param_4;
	public string param_5;
	public int referral_key;
	public int unlock_level;
}
