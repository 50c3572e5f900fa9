// Each value names the prefab Resources/Banner/<value>.
public enum BannerType
{
	BannerUpdate
}
