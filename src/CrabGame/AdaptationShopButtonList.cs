using UnityEngine;

public class AdaptationShopButtonList : ShopButtonList
{
	public TopodaMenu menu;
}
