// ShopMain.shopType: the shop tab, as sent with buyGoods (DefineValue.ShopNormal/ShopMystery/ShopActivity).
public enum ShopType
{
    Normal = 0,
    Mystery = 1,
    Activity = 5,
}

// Currency of a goods price in ExpendBox (a money type, as MoneyReward shows it).
public enum IngotType
{
    OBJ_INGOT = 1,
}

// Achievement of buying goods in the shop.
public enum AchievementID
{
    BuyGoods = 7,
}

// Tutorial block checked before a shop action (DefineValue.BOOTCAMP_SHOP_MYSTERY_FRESH).
public enum BootcampCheckPointType
{
    BuyGoodsCheckPoint = 10039,
}
