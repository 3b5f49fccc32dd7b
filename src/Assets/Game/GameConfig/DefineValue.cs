/*
 * Gives the game's shared numbers, lookup lists and price tables names, all as members of one
 * static class. Code elsewhere can then refer to a message, achievement, skill, battle mode, slot
 * or card colour by name instead of by raw number. Most members are int constants grouped only by
 * name prefix, and the same value often appears in several groups, so a number has meaning only
 * together with the group it was taken from. A few static int arrays collect related message
 * constants into ordered lists. Seven array properties build their contents from Prop.propAnyTime
 * on first read and then keep returning that cached array, while CardSetMaxCardCost is recomputed
 * from PlayerData.Level on every read.
 */
using System;
using System.Collections.Generic;

namespace GameConfig
{
/// <summary>
/// The class is static, so it cannot be instantiated and every member is reached as
/// DefineValue.Name. Almost all members are const, and C# copies a const value into the calling
/// code when that code is compiled. Changing a value here therefore reaches only code that is
/// rebuilt against this class.
/// </summary>
public static class DefineValue
{
	/// <summary>
	/// ACHE_YQVIP_n_m values follow 2610 + 10·n + m for n from 1 to 10 and m from 0 to 4; for
	/// example ACHE_YQVIP_8_4 is 2610 + 80 + 4 = 2694. ACHE_YQDJ_5_m is 2600 + m and ACHE_YQDJ_25_m
	/// is 2610 + m. The lowest YQVIP value is 2620, so the three families sit side by side without
	/// sharing a number.
	/// </summary>
	public const int ACHE_YQVIP_8_4 = 2694;
	/// <summary>
	/// Each ACHIEVEMENT_n equals its own suffix, from ACHIEVEMENT_1 = 1 to ACHIEVEMENT_15 = 15.
	/// These small values repeat in unrelated groups: 14 is also Define_BuyGoodsNew,
	/// Cron_OpenSingleRecharge, ExtraAtk, F_MDef and ToggleGroupRewardPage. Code receiving a 14
	/// must already know it holds an achievement number.
	/// </summary>
	public const int ACHIEVEMENT_14 = 14;
	/// <summary>
	/// BOOTCAMP_ constants, together with the BOOTCAME_MINERAL ones, lie between 10000
	/// (BOOTCAMP_CARDSET_WEI) and 10071 (BOOTCAMP_ATTENDMATCH). Many MSG_ constants use that same
	/// band: BOOTCAMP_ENTER_SHOP_NORMAL and MSG_FMT_BAO_CUN are both 10007, and
	/// BOOTCAMP_SWAP_MORE_CARD_2 and MSG_YIDUIDONGXI_3 are both 10020. A value in this range does
	/// not reveal which family it came from.
	/// </summary>
	public const int BOOTCAMP_CREATE_CARDSET0 = 10043;
	/// <summary>
	/// S_ constants run from S_HuoGong = 20001 up to S_XiaoZheng = 20192. Some of these values are
	/// also used by the ACHE_SUM families: S_HuoGong and ACHE_SUMLOGIN_1 are both 20001, and
	/// S_ChengMing and ACHE_SUMCOST_6 are both 20106. Lookups keyed by the bare number must
	/// therefore keep skills and achievements in separate tables.
	/// </summary>
	public const int S_QiaoJi = 20164;
	public const int MSG_YAOQINGDUIHUA_2 = 14113;
	/// <summary>
	/// Guide is the first of many members whose values are large numbers that do not belong to any
	/// counted run. Members with numbered names do not follow their suffix either: PreFightBefore0
	/// is 381815617 while PreFightBefore1 is 365037998. Use them only by name; they cannot be
	/// produced by adding an offset or tested as a range the way ACHE_GUANJIE_n can.
	/// </summary>
	public const int Guide = 1199899627;
	public const int BOOTCAMP_BATTLE_MENU_PRESS = 10032;
	/// <summary>
	/// MSG_SHANGDIANZHIYIN_n is 12000 + n for n from 1 to 7, so MSG_SHANGDIANZHIYIN_3 is 12003. The
	/// neighbouring MSG_ZHIYIN_1 and _2 (12101, 12102) and MSG_DIYIGUAN_n (12102 + n) start a new
	/// hundred rather than extending this run.
	/// </summary>
	public const int MSG_SHANGDIANZHIYIN_3 = 12003;
	/// <summary>
	/// ACHE_GUANJIE_n is 2111 + n for n from 0 to 19, so ACHE_GUANJIE_8 = 2119 and ACHE_GUANJIE_19
	/// = 2130. The run fills 2111 to 2130 with no gaps and does not touch ACHE_DABAOXIANG (2101 to
	/// 2103) below it.
	/// </summary>
	public const int ACHE_GUANJIE_8 = 2119;
	/// <summary>
	/// MSG_BISAITISHI_n is 11700 + n for n up to 29, which makes MSG_BISAITISHI_29 = 11729. The
	/// separate MSG_BISAITISHI2_n family is 11770 + n for n from 1 to 7 (for example
	/// MSG_BISAITISHI2_6 = 11776), so the two families stay apart despite their similar names.
	/// </summary>
	public const int MSG_BISAITISHI_29 = 11729;
	public const int MSG_CHONGZHI_1 = 13301;
	public const int BOOTCAMP_BUY_SKILL_POINT = 10056;
	public const int MSG_BISAIBAOMING_3 = 11507;
	public const int BOOTCAMP_PUTDOWN_RECAST_CARD = 10044;
	/// <summary>
	/// Cron_ constants take each value from 1 to 31 exactly once, except that no Cron_ constant
	/// here uses 5, 6 or 7. The Drill entries follow the order Wei, Shu, Wu, Qun: Cron_Drill_WeiGuo
	/// is 8 and Cron_Drill_QunXiong is 11.
	/// </summary>
	public const int Cron_LoadRankContestNew = 18;
	public const int MSG_YUEKA_1 = 13303;
	/// <summary>
	/// F_ constants range from 1 (F_JinNang) to 25 (F_FuJiang) and skip 6, 15, 16, 18, 20, 23 and
	/// 24. F_WeiMu is 3, which is not a power of two, so these are plain codes and cannot be OR-ed
	/// together: F_JinNang | F_ZhuangBei gives 3, which is the same number as F_WeiMu.
	/// </summary>
	public const int F_Def = 5;
	public const int PreFightBefore2 = 348260379;
	public const int ACHE_YQVIP_9_1 = 2701;
	/// <summary>
	/// Define_ constants use 1 through 14, then 16 (Define_DiscountGiftPack) and 99
	/// (Define_Famous); no Define_ constant takes 15. The three Define_GetElitePoint entries are 8,
	/// 9 and 10 in suffix order, so Define_GetElitePoint_n = 7 + n.
	/// </summary>
	public const int Define_SumCost = 7;
	public const int ACHE_YQVIP_4_1 = 2651;
	public const int S_HuWei = 20014;
	public const int MSG_MINGRENKAIQI_1 = 11610;
	/// <summary>
	/// The per-country training achievements follow 21000 + 10·c + n, where c is the value of Wei =
	/// 1, Shu = 2, Wu = 3 or Qun = 4 and n runs from 1 to 6. For example, ACHE_SHU_TRAIN_1 = 21000
	/// + 20 + 1 = 21021 and ACHE_WU_TRAIN_3 = 21033. MSG_FUFEITISHI_3 is also 21021, so this band
	/// overlaps some MSG_ values.
	/// </summary>
	public const int ACHE_SHU_TRAIN_1 = 21021;
	public const int MSG_CANJUAN_1 = 10710;
	public const int ACHE_GUANJIE_13 = 2124;
	public const int RemainToOff = 840915537;
	public const int ACHE_YQVIP_8_1 = 2691;
	public const int ACHE_GUANJUN_1 = 2252;
	public const int F_IgnoreEquipAtk = 22;
	public const int ACHE_YQVIP_9_3 = 2703;
	public const int MSG_FUFEITISHI_1 = 21019;
	public const int MSG_VIP_SHUAXIN_1 = 13117;
	public const int MSG_BISAITISHI_15 = 11715;
	public const int Start = 182978943;
	public const int MSG_GONGLUETISHI_2 = 12202;
	public const int MSG_BINGZHONGKEZHI_3 = 12111;
	/// <summary>
	/// MSG_LIANBINGTISHI_n is 15100 + n for n from 1 to 15, so MSG_LIANBINGTISHI_13 is 15113. The
	/// 15001 to 15012 MSG_ values just below it are named one by one and do not follow a numbered
	/// pattern.
	/// </summary>
	public const int MSG_LIANBINGTISHI_13 = 15113;
	public const int MSG_JIANSHANGDUIHUA_4 = 13025;
	/// <summary>
	/// MSG_BAOZANGKAICAI_n is 11920 + n for n from 1 to 17, so MSG_BAOZANGKAICAI_8 = 11928 and _17
	/// = 11937. The MSG_LUEDUOTISHI, MSG_GOUMAILIANGCAO and MSG_LUEDUO values that follow sit at
	/// 11941 and above, clear of this run.
	/// </summary>
	public const int MSG_BAOZANGKAICAI_8 = 11928;
	public const int MSG_MINGRENCHADUI_3 = 11603;
	public const int S_WuHun = 20099;
	public const int BOOTCAMP_ENTER_SHOP_NORMAL = 10007;
	/// <summary>
	/// MSG_XIANSHITISHI_n is 19000 + n for n up to 31, so MSG_XIANSHITISHI_5 is 19005.
	/// MSG_BISAIDENGDAITISHI_n uses the next hundred, 19100 + n for n from 1 to 10, so the two
	/// families never share a value.
	/// </summary>
	public const int MSG_XIANSHITISHI_5 = 19005;
	public const int MSG_GOU_MAI_REN_WU = 15004;
	/// <summary>
	/// Most ACHE_ families in the two-thousands start at a base ending in 1 and add their suffix,
	/// with bases ten apart: ACHE_QIANDAO_n is 2001 + n, ACHE_SHANGREN_n is 2011 + n, ACHE_SHENMI_n
	/// is 2021 + n, ACHE_SHENGJI_n is 2031 + n, ACHE_TAOPAI_n is 2041 + n, ACHE_JINENG_n is 2051 +
	/// n, ACHE_CHONGZHI_n is 2061 + n, ACHE_KAHE_n is 2071 + n, ACHE_PVP_n is 2091 + n and
	/// ACHE_DABAOXIANG_n is 2101 + n. Following that rule, ACHE_SHENMI_2 is 2023.
	/// </summary>
	public const int ACHE_SHENMI_2 = 2023;
	public const int ACHE_YQDJ_25_4 = 2614;
	public const int Cron_RefreshFamous = 30;
	public const int MSG_NPC_DUIHUAA = 11421;
	public const int MSG_BISAITISHI_20 = 11720;
	public const int ACHE_PVP_1 = 2092;
	public const int ACHE_GUANJIE_7 = 2118;
	public const int MSG_QIANDAO_4 = 13204;
	/// <summary>
	/// Each MSG_TEST_n equals its suffix (1, 2, 3). These values match ACHIEVEMENT_1 to _3 and many
	/// other small constants, so they are not distinct from the rest of the class.
	/// </summary>
	public const int MSG_TEST_1 = 1;
	public const int MSG_MASHANG_2 = 10024;
	public const int ReadySecond = 1875422976;
	/// <summary>
	/// The single-entry ACHE_*_0 achievements fill 2301 to 2317 without gaps, from ACHE_WUHU_0 =
	/// 2301 to ACHE_TIANDUGUICAI_0 = 2317. Adding a new one at 2318 keeps the run contiguous, and
	/// 2318 is not used by any other ACHE_ constant here.
	/// </summary>
	public const int ACHE_TIANDUGUICAI_0 = 2317;
	public const int ACHE_WU_TRAIN_2 = 21032;
	/// <summary>
	/// MSG_BISAIDENGDAITISHI_n = 19100 + n, so _4 is 19104 and _10 is 19110. The older
	/// MSG_BISAIDENGDAI_n family is 11500 + n (1 to 4), so the two stay apart despite their similar
	/// names.
	/// </summary>
	public const int MSG_BISAIDENGDAITISHI_4 = 19104;
	public const int MSG_DENGJI_JIANGLI_1 = 10402;
	public const int MSG_JINBI = 10011;
	public const int BOOTCAMP_MAKE_TIPS = 10070;
	public const int MSG_QIECUO_1 = 14123;
	public const int ACHE_SUMLOGIN_1 = 20001;
	public const int Lan = 3;
	public const int MSG_QIECUO_12 = 14134;
	public const int Cron_CloseFamous = 28;
	public const int ACHE_YQVIP_8_3 = 2693;
	public const int LockGet = 2128299822;
	public const int Nan = 1;
	public const int MSG_LINGQULIANGCAO_1 = 11946;
	public const int BOOTCAMP_ACHIEVE_COIN = 10012;
	public const int Han = 5;
	public const int MSG_KAPAISHUAXIN_1 = 13407;
	public const int S_CaoChuanJieJian = 20186;
	public const int MSG_SHENMISHANGRENDUIHUA_1 = 13006;
	public const int ACHE_YQVIP_7_2 = 2682;
	public const int ACHE_YQVIP_6_2 = 2672;
	public const int ACHE_QUN_TRAIN_2 = 21042;
	public const int ACHE_SUMRECHANRGE_3 = 20203;
	public const int MSG_BISAITISHI_13 = 11713;
	public const int MSG_ZHIZUOCHENGGONG_1 = 10713;
	public const int MSG_BISAITISHI_17 = 11717;
	public const int MSG_JIANSHANGZHIYIN_1 = 12137;
	public const int MSG_BISAIDATA_6 = 11522;
	public const int PreFightSecond = 1996375308;
	public const int ACHE_GUANJUN_3 = 2254;
	public const int S_Chai = 20036;
	public const int S_DouJian = 20179;
	public const int S_CaiJie = 20109;
	public const int S_DaoJi = 20146;
	public const int PreFightBefore8 = 247594665;
	public const int MSG_RENSHU_4 = 11425;
	public const int MSG_TILIGOUMAI_1 = 13402;
	public const int MSG_XIANSHITISHI_19 = 19019;
	public const int InHandDos = 1569752183;
	/// <summary>
	/// Coin, Ingot, Soul, VipPoint, Card, ExtendBag, CardSet, SkillPoint, BlackDiamond, MinePower,
	/// Iron, Fragment, ElitePoint and MakeCardChip take each value from 0 to 13 exactly once, in
	/// that order. SkillPoint is 7, which is also the value of Define_SumCost, Title, Bottom, OrigB
	/// and CardColorBlack.
	/// </summary>
	public const int SkillPoint = 7;
	public const int S_QiaoQiao = 20037;
	public const int MSG_BAOZANGKAICAI_10 = 11930;
	public const int MSG_BISAIZHUNBEI_1 = 11515;
	public const int MSG_CHONGZHI_2 = 13302;
	public const int MSG_BISAITISHI2_6 = 11776;
	public const int S_LiHun = 20011;
	public const int MSG_HAOYOUYAOQING_5 = 14205;
	public const int MSG_FANGSHOUJILU_1 = 11911;
	public const int F_DecMDmg = 8;
	public const int ACHE_PVP_0 = 2091;
	public const int ACHE_YQDJ_5_1 = 2601;
	public const int ACHE_YQVIP_10_2 = 2712;
	public const int Cron_CloseSumCost = 24;
	public const int ACHE_RENWU_2 = 2213;
	public const int OffCountA = 1157798144;
	public const int Mode = 4;
	public const int ACHE_GUANJUN_2 = 2253;
	/// <summary>
	/// MSG_PAIMINGJIANGLI_n is 11120 + n for n from 1 to 10, right after MSG_PAIMING_n at 11000 + n
	/// (1 to 11). MSG_PAIMING_10 (11010) and MSG_PAIMINGJIANGLI_10 (11130) are far apart even
	/// though their names differ only by a suffix.
	/// </summary>
	public const int MSG_PAIMINGJIANGLI_1 = 11121;
	public const int Cron_SetDayStart = 16;
	/// <summary>
	/// The MSG_TIANFU families each use their own block of ten: MSG_TIANFUGOUMAI_n is 10300 + n (1
	/// to 7), MSG_TIANFUXUEXI_n is 10310 + n (1 to 9) and MSG_TIANFUCHONGZHI_n is 10320 + n (1 to
	/// 4). For example, MSG_TIANFUXUEXI_4 is 10314.
	/// </summary>
	public const int MSG_TIANFUXUEXI_4 = 10314;
	public const int S_BuQu = 20066;
	public const int S_NuoZhan = 20170;
	public const int MSG_FEIYONGBUZU_2 = 10227;
	public const int MSG_CHUANG_JIAN = 10105;
	public const int MSG_XIANSHITISHI_16 = 19016;
	public const int MSG_HUODEHEIZUAN = 10601;
	public const int MSG_XIANSHITISHI_15 = 19015;
	public const int ACHE_LAOGUANYIJIA_0 = 2315;
	public const int RealFightBefore0 = 1586585534;
	public const int MSG_BAOZANGKAICAI_11 = 11931;
	public const int S_Bian = 20031;
	public const int ACHE_SHU_TRAIN_6 = 21026;
	public const int BOOTCAMP_SHOW_RULE = 10049;
	public const int MSG_LIANBINGTISHI_1 = 15101;
	public const int MSG_PIPEIDIAOXIAN = 21025;
	public const int S_QiShe = 20162;
	public const int LeftDec1 = 1969201691;
	public const int MSG_HAOYOUYAOQING_3 = 14203;
	public const int MSG_XIANSHITISHI_27 = 19027;
	public const int Bottom = 7;
	public const int MSG_VIP_REWARD_3 = 13104;
	public const int MSG_FMT_FEI_YONG = 10005;
	public const int ACHE_WEI_TRAIN_1 = 21011;
	public const int ACHE_BYQDJ_4 = 2804;
	public const int MSG_TIANFUGOUMAI_2 = 10302;
	public const int MSG_BUPINGBI = 11325;
	public const int MSG_ZHANDOUZHONG = 14119;
	public const int MSG_XIANSHITISHI_13 = 19013;
	/// <summary>
	/// HuoQun, FengQun, ShuiQun, LeiQun and JinQun are 6 to 10. That is five more than Huo, Feng,
	/// Shui, Lei and Jin (1 to 5) taken in the same order, so LeiQun = Lei + 5 = 9.
	/// </summary>
	public const int HuoQun = 6;
	public const int KuangBao = 571298483;
	public const int ACHE_YQVIP_6_4 = 2674;
	public const int UpdHpByAsCost = 1821217324;
	public const int ThisRound = 1161636655;
	public const int ACHE_GUANJIE_16 = 2127;
	public const int MSG_HUODONGJIESHU = 22005;
	public const int IsPVE = 49268170;
	public const int MSG_TIANFUTISHI_2 = 12124;
	public const int Cron_OpenSumLogin = 19;
	public const int MSG_WEIKAIFANG_1 = 21201;
	public const int MSG_VIP_WANCHENGRENWU = 13126;
	public const int ACHE_YQDJ_5_3 = 2603;
	public const int ACHE_TAOYUAN_0 = 2307;
	public const int S_XiaoZheng = 20192;
	public const int S_DiMeng = 20113;
	public const int MSG_QIECUO_5 = 14127;
	public const int MSG_WENHOU_5 = 11405;
	public const int MSG_VIP_MAIPAIZU_1 = 13121;
	public const int ACHE_WU_TRAIN_5 = 21035;
	public const int Cron_RefreshContestRankNew = 17;
	public const int ACHE_WUHU_0 = 2301;
	public const int BOOTCAMP_CREATE_CARDSET = 10013;
	public const int S_YongDe = 20173;
	public const int MSG_BISAIFANGJIAN_8 = 11808;
	public const int MSG_QIECUO_13 = 14135;
	public const int S_LiRen = 20041;
	public const int DetailCardIndex = 1;
	/// <summary>
	/// ACHE_GET_BAG_WEI, _WU and _QUN are 1000, 1001 and 1002, and ACHE_FIRST_RECHARGE through
	/// ACHE_FIRST_RECHARGE3 are 1100 to 1103. The GET_BAG offsets 0, 1 and 2 do not equal Wei = 1,
	/// Wu = 3 and Qun = 4, so these values cannot be computed from the country constants.
	/// </summary>
	public const int ACHE_GET_BAG_QUN = 1002;
	public const int Define_MakeEquip = 12;
	public const int S_SeLi = 20147;
	public const int MSG_TOUXIANG_6 = 14016;
	public const int Bu = 3;
	public const int Define_YiJiang = 3;
	public const int BOOTCAME_MINERAL_SHU = 10066;
	public const int Fu = 16;
	public const int ACHE_WUZI_0 = 2303;
	public const int MSG_GOUMAILIANGCAO_1 = 11943;
	public const int ACHE_YQVIP_7_4 = 2684;
	public const int PreFightBefore7 = 398593236;
	public const int MSG_BINGLIZHI_3 = 12116;
	public const int MSG_QIECUO_6 = 14128;
	public const int MSG_QIECUO_14 = 14136;
	public const int ACHE_YQVIP_4_0 = 2650;
	public const int S_YuJie = 20120;
	public const int MSG_XIAXIAN = 14118;
	/// <summary>
	/// Wu has the value 3, as do Lan, Bu, Shui, WuZi, ZhuGong, ZhuangBei, Color, VipPoint, TextHint
	/// and F_WeiMu. C# rejects duplicate case values in one switch, so any two of these cannot both
	/// be case labels in the same switch statement.
	/// </summary>
	public const int Wu = 3;
	public const int MSG_BAOZANGKAICAI_7 = 11927;
	public const int ACHIEVEMENT_6 = 6;
	public const int S_JuZhong = 20140;
	public const int S_QingGuo = 20094;
	public const int MSG_BISAIDENGDAITISHI_8 = 19108;
	public const int Win = 1854038777;
	public const int MSG_HEIKADUIHUAN_2 = 10603;
	public const int BOOTCAMP_BUY_QUEST = 10051;
	public const int DelSkill = 221031035;
	public const int Gt = 1255199638;
	public const int MSG_LINGQULIBAO_6 = 21106;
	public const int Lt = 1558329613;
	public const int ACHE_SHANGREN_1 = 2012;
	public const int Cron_Drill_ShuGuo = 9;
	public const int MSG_QUE_DING = 10001;
	public const int BOOTCAMP_ENTER_PVP_DINGJUNSHAN = 10027;
	public const int MSG_PAIMINGJIANGLI_3 = 11123;
	public const int MSG_QIECUO_3 = 14125;
	public const int MSG_ZHENLIE_3 = 10221;
	public const int PreFightBefore0 = 381815617;
	public const int MSG_GONGLUETISHI_1 = 12201;
	public const int PreFightAfter6 = 2055274644;
	/// <summary>
	/// ACHE_LIANSHENG_n is 2201 + n, ACHE_RENWU_n is 2211 + n, ACHE_TOUXIANG_n is 2221 + n,
	/// ACHE_FAQI_n is 2241 + n and ACHE_GUANJUN_n is 2251 + n. ACHE_LIANSHENG_3 is therefore 2204,
	/// and 2231 to 2240 are not used by any of these families.
	/// </summary>
	public const int ACHE_LIANSHENG_3 = 2204;
	public const int MSG_PAIMINGJIANGLI_10 = 11130;
	public const int MSG_CHAOFENG_1 = 11427;
	public const int ACHE_XIONGDI_0 = 2306;
	public const int MSG_LIAOTIAN_1 = 14137;
	public const int MSG_BU_YAO = 10004;
	public const int MSG_DENGJIBUZU = 10401;
	public const int ACHE_YQVIP_6_0 = 2670;
	public const int Cron_CleanMatch = 31;
	public const int ACHE_PAIDANG_0 = 2309;
	public const int ACHIEVEMENT_15 = 15;
	public const int MSG_VIP_SHENGJI_1 = 13113;
	public const int MSG_KAIBAOXIANG_3 = 11203;
	public const int MSG_XIANSHITISHI_7 = 19007;
	public const int MSG_JIANSHANGDUIHUA_2 = 13023;
	public const int ACHE_TOUXIANG_2 = 2223;
	public const int S_ZhiJian = 20123;
	public const int MSG_MINGZITAICHANG = 21023;
	public const int Right = 5;
	public const int ACHE_WEI_TRAIN_2 = 21012;
	public const int ACHE_SHU_TRAIN_4 = 21024;
	public const int MSG_BISAIFANGJIAN_6 = 11806;
	public const int ACHE_MakeTips = 20412;
	public const int ACHE_YQVIP_2_2 = 2632;
	public const int MSG_BISAIANNIU_3 = 11525;
	public const int MSG_QUNXIONG = 10016;
	public const int FengQun = 7;
	public const int InOffCondDo = 1097774298;
	public const int MSG_BISAIFAQI_1 = 11510;
	public const int Ctype = 2;
	public const int FightFirst = 2030186781;
	public const int MSG_CHUPAITISHI_1 = 11330;
	public const int MSG_BISAIJIANGLI_3 = 11753;
	public const int MSG_HECHENGZHIYIN_4 = 12135;
	public const int BOOTCAMP_EXEMPT = 10037;
	public const int MSG_FMT_XIN_ZENG = 10006;
	public const int MSG_DIYIGUAN_4 = 12106;
	public const int MSG_BISAIDENGDAITISHI_3 = 19103;
	public const int MSG_BISAIDATA_5 = 11521;
	/// <summary>
	/// MSG_PAIMING_n is 11000 + n, so MSG_PAIMING_1 is 11001 and MSG_PAIMING_11 is 11011. The
	/// MSG_CARDSET values begin at 11101, leaving room above _11 within this hundred.
	/// </summary>
	public const int MSG_PAIMING_1 = 11001;
	public const int Attr = 6;
	public const int MSG_TIANFUTISHI_1 = 12123;
	public const int MSG_YI_JIAN_FEN_JIE = 10206;
	public const int S_PoHun = 20144;
	public const int MSG_BAOZANGKAICAI_5 = 11925;
	public const int S_TieSuoLianHuan = 20185;
	public const int MSG_PAIMING_6 = 11006;
	public const int ACHE_GUANJIE_12 = 2123;
	public const int Coin = 0;
	public const int MSG_VIP_JIEMIAN_4 = 13108;
	public const int ACHE_WU_TRAIN_3 = 21033;
	public const int MSG_CUICU_5 = 11415;
	public const int MSG_TIANFUXUEXI_2 = 10312;
	public const int Ingot = 1;
	public const int S_HuiLei = 20171;
	public const int BottomLeft = 6;
	public const int Define_GetElitePoint_3 = 10;
	public const int S_HuQi = 20097;
	public const int ACHE_LIANSHENG_0 = 2201;
	public const int S_PaoXiao = 20166;
	public const int InHandDo = 1697894526;
	public const int ACHE_BYQDJ_0 = 2800;
	public const int MSG_HAOYOUYAOQING_6 = 14206;
	public const int MSG_XIANSHITISHI_22 = 19022;
	public const int MSG_GOUMAILIANGCAO_2 = 11944;
	public const int MSG_TONGGUAN_1 = 10502;
	public const int ClearFlag2 = 289594346;
	public const int MSG_BUZAIXIAN = 14105;
	public const int MSG_QIECUO_9 = 14131;
	public const int MSG_QIPAITISHI_2 = 11340;
	public const int MSG_TIANFUGOUMAI_4 = 10304;
	public const int MSG_QIECUO_2 = 14124;
	public const int PreFightAfter4 = 2088829882;
	/// <summary>
	/// The BingFa_ constants fill 5101 to 5105 (FanZhi, ZhenShou, ZaiQi, HuWei, KuiLei). That band
	/// is separate from the S_ range at 20001 and above, even where names such as BingFa_HuWei and
	/// S_HuWei share a part.
	/// </summary>
	public const int BingFa_KuiLei = 5105;
	public const int HandToOffDos = 1793104080;
	public const int MSG_CHENGGONGFASONG = 14106;
	public const int ACHE_YQVIP_5_1 = 2661;
	public const int WinSecond = 1130433953;
	public const int S_KangFa = 20008;
	public const int MSG_CHENGZAN_3 = 11408;
	public const int MSG_BISAIZHUNBEI_2 = 11516;
	public const int MSG_WEIGUO = 10014;
	public const int MSG_BISAIDENGDAI_1 = 11501;
	public const int MSG_JNSKILLLVUP_4 = 10711;
	public const int ACHE_SUMCOST_4 = 20104;
	public const int ACHE_GUANJUN_0 = 2251;
	public const int Color = 3;
	public const int S_BeiPoJia = 20090;
	public const int MSG_DENGJI_BAOMINGBISAI_1 = 10408;
	public const int ACHIEVEMENT_11 = 11;
	public const int ACHIEVEMENT_3 = 3;
	public const int SmallCardIndex = 0;
	public const int Define_SumRecharge = 6;
	public const int ACHE_SUMCOST_5 = 20105;
	public const int Nv = 2;
	public const int ACHE_YQVIP_5_0 = 2660;
	public const int PreFightAfter3 = 2004941787;
	public const int MSG_BISAITISHI2_5 = 11775;
	public const int MSG_BISAIXTMZ_2 = 11902;
	public const int MSG_HAOYOUYAOQING_7 = 14207;
	public const int MSG_BISAIFAQI_3 = 11512;
	public const int ACHIEVEMENT_13 = 13;
	public const int OnDeskB = 3;
	public const int F_WeiMu = 3;
	public const int MSG_RENSHUTISHI = 11327;
	public const int ACHE_RENWU_0 = 2211;
	public const int MSG_CARDSET_NO_SELECTION = 11103;
	public const int MSG_XIANSHITISHI_14 = 19014;
	public const int S_JiJiu = 20152;
	public const int MSG_VIP_MAITIANFU_2 = 13125;
	public const int BOOTCAME_MINERAL_WEI = 10067;
	/// <summary>
	/// MaxMinePower, MineMaxPower and MaxElitePoint are all 30 but are separate constants. Raising
	/// one leaves the others unchanged, so code that compares against one name does not follow an
	/// edit made to another.
	/// </summary>
	public const int MaxMinePower = 30;
	public const int MSG_SHANGDIANZHIYIN_6 = 12006;
	/// <summary>
	/// WuQi, FangJu and MaPi are 16, 32 and 64, three consecutive powers of two, so each occupies
	/// its own bit and they can be combined without overlap: WuQi | MaPi = 80. Fu is also 16, so a
	/// mask that mixes Fu with WuQi cannot tell the two apart.
	/// </summary>
	public const int FangJu = 32;
	public const int SetHp = 107707411;
	public const int Accomplete = 2026715242;
	public const int MSG_BISAITISHI_3 = 11703;
	public const int AtkDmg = 757052347;
	public const int Define_MakeTips = 13;
	public const int MSG_FANGSHOUJILU_3 = 11913;
	public const int MSG_QIANDAO_7 = 13207;
	public const int SpecialB = 1;
	public const int MSG_BISAIJIANGLI_4 = 11754;
	public const int HandToRemain = 900342265;
	public const int S_DuanPao = 20075;
	public const int S_JianShou = 20016;
	public const int ACHE_YQDJ_25_2 = 2612;
	public const int MSG_SHENMISHANGRENDUIHUA_5 = 13010;
	public const int Cron_RefreshSingleRecharge = 13;
	public const int ACHE_GUANJIE_2 = 2113;
	public const int Cron_Drill_WuGuo = 10;
	public const int Cid = 10;
	public const int ACHE_GetElitePoint_1 = 20301;
	public const int ACHE_QUN_TRAIN_4 = 21044;
	public const int MSG_CUICU = 11313;
	public const int MSG_HAOYOUMANLE = 14102;
	public const int MSG_PINGSHOU_5 = 11336;
	public const int MSG_KAPAIZHIZUO_1 = 13401;
	public const int MSG_BUCUNZAI = 14121;
	public const int Define_SumLogin = 5;
	public const int MSG_KUAISUFUZHI_2 = 21502;
	public const int S_YiDe = 20121;
	public const int S_KuRou = 20117;
	public const int MSG_WANCHENGTISHI = 15006;
	public const int MSG_BISAIBAOMING_4 = 11508;
	public const int MSG_GAIMING_1 = 14002;
	public const int MSG_LINGQULIBAO_1 = 21101;
	public const int ACHE_SUMRECHANRGE_5 = 20205;
	public const int ACHE_CHONGZHI_1 = 2062;
	public const int MSG_ZUPAITISHI1 = 10218;
	public const int ACHE_BYQDJ_1 = 2801;
	public const int MSG_GONGJILI = 12117;
	public const int MSG_YIJIANFENJIE = 10233;
	public const int ACHE_YQVIP_6_1 = 2671;
	public const int MSG_HAO_DE = 10003;
	public const int BOOTCAMP_ENTER_PVP = 10010;
	public const int Shout = 1575659074;
	public const int MSG_SHENGYUFEIYONG = 11323;
	public const int MSG_YIDENGLU = 21006;
	public const int MSG_JINRUXIANZHI_1 = 11105;
	public const int SetExtraDef = 1769071262;
	public const int VipPoint = 3;
	public const int MSG_CARDSET_INVALID = 11101;
	public const int MSG_CHONGXIN_LIANJIE = 21004;
	public const int BOOTCAMP_OPEN_QUEST = 10023;
	public const int S_ZhiYu = 20085;
	public const int MSG_CHENGZAN_1 = 11406;
	public const int MSG_XIANSHITISHI_29 = 19029;
	public const int MSG_XINXI = 11307;
	public const int MSG_HEIKACHUCHU_2 = 10236;
	public const int S_WuDi = 20054;
	public const int MSG_DUANZAOCHENGGONG_1 = 10714;
	public const int ACHE_SHIBAI_0 = 2500;
	public const int MSG_VIP_MAIRENWU_1 = 13120;
	public const int MSG_PINGBI = 11324;
	public const int MSG_BISAIFANGJIAN_3 = 11803;
	public const int MSG_TONGGUAN_2 = 10503;
	public const int MSG_BAOZANGKAICAI_3 = 11923;
	public const int Eq = 1137462115;
	public const int JunShi = 1;
	public const int S_TongGuiYuJin = 20049;
	public const int PreFightBefore100 = 1013379646;
	public const int MSG_GUANZHAN_1 = 11781;
	public const int MSG_HONGKACHUCHU_1 = 10234;
	public const int BOOTCAMP_MAKE_GENIUS = 10034;
	public const int MSG_PAIMING_3 = 11003;
	public const int LeftDec_1 = 1664615980;
	public const int UpdHp = 327258772;
	public const int MSG_TIANFUXUEXI_3 = 10313;
	public const int ACHE_YQVIP_8_2 = 2692;
	public const int MSG_SHANGRENSHUAXIN_3 = 13021;
	public const int MSG_ZHENLIE_1 = 10219;
	public const int S_KangHuo = 20023;
	public const int MSG_YIDUIDONGXI_2 = 10019;
	public const int ReadyAfter = 1661919838;
	public const int MSG_BISAITISHI_16 = 11716;
	/// <summary>
	/// Hp, Lv, Color, Mode, Cost, Attr, Title, Sex, Country, Cid, Support, Atk, Def, ExtraAtk,
	/// ExtraDef and LastHp take each value from 1 to 16 once, in that order. The same numbers
	/// appear elsewhere, for example Atk = 12 equals ElitePoint and F_Strong.
	/// </summary>
	public const int Hp = 1;
	public const int MSG_RENWUZUOWAN = 15007;
	public const int SetExtraAtk = 652015827;
	public const int PutCardJiang = 396567655;
	public const int AddSkill = 1745794457;
	public const int MSG_CUICU_4 = 11414;
	public const int ElitePointRecover = 1;
	public const int TopRight = 2;
	public const int ACHE_KAIKA_CHENG_0 = 2082;
	public const int OnDeskA = 2;
	public const int S_HanZhan = 20137;
	public const int ACHE_YQDJ_5_4 = 2604;
	public const int IsFlag = 1370637799;
	public const int MSG_BISAIDENGDAI_2 = 11502;
	public const int WuZi = 3;
	public const int MSG_CHAOFENG_2 = 11428;
	public const int MSG_CANJUANBUZU_1 = 10701;
	public const int ACHE_SUMCOST_6 = 20106;
	public const int MSG_SAODANGXIANZHI_2 = 11107;
	public const int BOOTCAMP_SIGNIN = 10053;
	public const int MSG_DENGJI_JIANGLI_2 = 10407;
	public const int ACHE_FAQI_3 = 2244;
	public const int ACHE_YQVIP_10_4 = 2714;
	public const int S_BaoZou = 20055;
	public const int BOOTCAMP_SWAP_MORE_CARD_1 = 10019;
	public const int MSG_JINENGDIAN = 10012;
	public const int MSG_TIANFUGOUMAI_6 = 10306;
	public const int F_Immu = 13;
	public const int DelSfx = 1107885005;
	public const int MSG_FU_ZHI = 10022;
	public const int Ge = 1003535353;
	public const int BOOTCAMP_EXTEND_CARDSET = 10014;
	public const int MSG_BAIBAOXIANG_1 = 13404;
	public const int SiMeng = 5;
	public const int BingFa_ZaiQi = 5103;
	public const int Le = 1273110090;
	public const int Ne = 1474735708;
	public const int MSG_GONGLUE = 11309;
	public const int MSG_CHAOFENG_5 = 11431;
	public const int MSG_CHENGHAO = 11302;
	public const int Define_BuyGoodsNew = 14;
	public const int IsFmode = 2084834470;
	public const int S_XiaoJi = 20116;
	public const int MSG_FUFEITISHI_4 = 21022;
	public const int MSG_SHUAXINSHANGXIAN_1 = 13027;
	public const int MSG_ZHENLIE_4 = 10222;
	public const int MSG_QIECUO_10 = 14132;
	public const int CloneSkill = 1493243875;
	/// <summary>
	/// FailTipCard, FailTipGenius, FailTipTrick, FailTipAgain and FailTipStrong are 1 to 5. No
	/// FailTip constant is 0, so a zero int does not equal any of them.
	/// </summary>
	public const int FailTipGenius = 2;
	public const int ACHE_JINENG_2 = 2053;
	public const int MSG_BUNENGTIHUAN_5 = 11328;
	public const int MSG_BUTIHUAN = 11315;
	public const int InHandCondDo = 107989874;
	public const int MSG_VIP_FEILONGLING_1 = 13115;
	public const int Define_SingleRecharge = 4;
	public const int MSG_BINGZHONGKEZHI_1 = 12109;
	public const int TextNotify = 4;
	public const int MSG_MINGRENPAIDUI_1 = 11606;
	public const int S_JuShou = 20070;
	public const int S_YiJi = 20012;
	public const int MSG_WENHOU = 11310;
	public const int ACHE_QUN_TRAIN_5 = 21045;
	public const int MSG_WAITRECONNECT = 21016;
	public const int BOOTCAMP_RECAST_CARD = 10016;
	public const int Ad = 1188383352;
	public const int S_ShenJi = 20074;
	public const int MSG_BISAITISHI2_1 = 11771;
	public const int MSG_CHONGZHI_YUEKA = 13304;
	public const int S_LongHun = 20107;
	public const int YuanJun = 2;
	public const int ACHE_WU_TRAIN_6 = 21036;
	public const int MSG_MINGRENPAIDUI_4 = 11609;
	public const int HandCountA = 33139690;
	public const int MSG_KAPAIZHANSHI_1 = 14006;
	public const int MSG_LIANBINGTISHI_10 = 15110;
	public const int MSG_TIANFUGOUMAI_5 = 10305;
	public const int MSG_KAPAIZHANSHI_2 = 14007;
	public const int F_IgnoreEquipDef = 21;
	public const int Shui = 3;
	/// <summary>
	/// ShopNormal to ShopActivity cover 0 to 5 (Normal 0, Mystery 1, Recharge 2, BlackCard 3,
	/// MakeCard 4, Activity 5). Code that sizes an array by shop type needs six slots, starting at
	/// index 0.
	/// </summary>
	public const int ShopBlackCard = 3;
	public const int CondA = 16083924;
	public const int MSG_WU_JIANG_PU = 10103;
	public const int MSG_ZBSKILLLVUP_3 = 10708;
	public const int MSG_FMT_SHUA_XIN_SHANG_DIAN = 13018;
	public const int F_MulAtk = 7;
	public const int MSG_BISAIANNIU_2 = 11524;
	public const int MSG_LINGQUPAIZU_1 = 10223;
	public const int MSG_ZHIYIN_1 = 12101;
	public const int TuXi = 2059159109;
	public const int PreFight1 = 1975319347;
	public const int ACHE_YQVIP_3_3 = 2643;
	public const int MSG_TIANFUXUEXI_9 = 10319;
	public const int MSG_LING_QU_REN_WU = 15003;
	public const int MSG_WUGUO = 10015;
	public const int MSG_HUODONGSHANGDIAN_3 = 22203;
	public const int ACHE_SUMCOST_3 = 20103;
	public const int MSG_BISAIXTMZ_1 = 11901;
	public const int BOOTCAMP_SHOP_MYSTERY_FRESH = 10039;
	public const int MSG_QIANDAO_1 = 13201;
	public const int OffToHand = 1187810630;
	public const int MSG_TEST_3 = 3;
	public const int Qi = 2;
	public const int ACHE_SUMRECHANRGE_2 = 20202;
	public const int Huo = 1;
	public const int WinFirst = 1602878189;
	public const int S_XianMa = 20076;
	public const int MSG_JNSKILLLVUP_1 = 10703;
	public const int MSG_BISAITISHI_9 = 11709;
	public const int MSG_SHIWU_3 = 11418;
	public const int MSG_BUQIPAI = 11303;
	public const int MSG_BISAITUICHU_1 = 11509;
	public const int MSG_SHANGRENDUIHUA_3 = 13003;
	public const int S_ChengMing = 20106;
	public const int MSG_MINGRENCHADUI_4 = 11604;
	public const int ACHE_PVP_2 = 2093;
	public const int Atk = 12;
	public const int Cron_DelFamousLine = 29;
	public const int Def = 13;
	public const int MSG_MAITIAOZHANQUAN_1 = 11109;
	public const int S_HuChi = 20131;
	public const int FightAfter = 785905949;
	public const int ACHE_KAHE_1 = 2072;
	public const int MSG_BISAIJIANGLI_2 = 11752;
	public const int S_KuangBao = 20017;
	public const int MSG_TONGGUAN = 10501;
	public const int MSG_XIANSHITISHI_8 = 19008;
	public const int MSG_MAITIAOZHANQUAN_3 = 11111;
	public const int AddTrigB = 1030734612;
	public const int S_LeiShen = 20028;
	public const int MSG_XIANSHITISHI_21 = 19021;
	public const int S_WenTian = 20027;
	public const int MSG_CHENGZAN_5 = 11410;
	public const int PreFightAfter2 = 1988164168;
	public const int ACHE_SUMLOGIN_2 = 20002;
	public const int CondAB = 408444194;
	public const int MSG_HAOYOUMANLE1 = 14103;
	public const int ACHE_DUDU_0 = 2314;
	public const int ACHE_YQVIP_1_4 = 2624;
	public const int F_IgnoreExtraAtk = 19;
	public const int MSG_DIYIGUAN_2 = 12104;
	public const int HandToRemainDos = 1043171601;
	public const int S_WanZa = 20064;
	public const int MSG_PAIMINGJIANGLI_2 = 11122;
	public const int ACHE_DABAOXIANG_1 = 2102;
	public const int S_JiJun = 20141;
	public const int MSG_LIANBINGTISHI_14 = 15114;
	public const int MSG_TIANFUXUEXI_1 = 10311;
	public const int MSG_KUO_CHONG_CARD_SET = 10202;
	public const int ACHE_GetElitePoint_3 = 20303;
	public const int MSG_HAOYOUYAOQING_2 = 14202;
	public const int MSG_PAIZUMING_1 = 10229;
	public const int F_ZhuangBei = 2;
	public const int MSG_TIHUANSHOUPAI_1 = 12129;
	public const int Fight = 1293435241;
	public const int ACHE_BAOJIAN_0 = 2312;
	public const int Qun = 4;
	public const int Attack = 195638045;
	public const int ACHE_MakeEquip = 20411;
	public const int PreFightAfter5 = 2105607501;
	public const int MSG_BISAICANYU_1 = 11539;
	public const int MSG_HEIKADUIHUAN_3 = 10604;
	public const int MSG_LINGQULIBAO_3 = 21103;
	public const int MSG_BISAIYAJUN_1 = 11535;
	public const int MSG_VIP_YIJIANKAIBAO_1 = 13116;
	public const int MSG_SHIWU = 11311;
	public const int MSG_TIEKUANG_1 = 10709;
	public const int MSG_BISAITISHI_8 = 11708;
	public const int UpdHpBy = 1657456129;
	public const int Country = 9;
	public const int MSG_HECHENGZHIYIN_3 = 12134;
	public const int DiffHPA = 4;
	public const int ACHE_SUMLOGIN_3 = 20003;
	public const int ACHE_FAQI_0 = 2241;
	public const int MSG_VIP_YIJIANFANPAI_1 = 13119;
	public const int MSG_RENSHU_1 = 11422;
	public const int MSG_LINGQULIBAO_2 = 21102;
	public const int ACHE_YQDJ_25_3 = 2613;
	public const int MSG_BAOZANGKAICAI_9 = 11929;
	public const int MSG_BISAITISHI_5 = 11705;
	public const int IsEquip = 111798243;
	public const int Zhu = 6;
	public const int DeskToOff = 374263606;
	public const int ACHE_SHENMI_0 = 2021;
	public const int ACHE_YQVIP_7_1 = 2681;
	public const int MSG_QIPAITISHI_4 = 11342;
	public const int HandCountB = 16362071;
	public const int S_MianYi = 20010;
	public const int ACHE_YQVIP_1_0 = 2620;
	public const int OffCountB = 1208131001;
	public const int MSG_JNSKILLLVUP_2 = 10704;
	public const int MSG_BAOZANGKAICAI_16 = 11936;
	public const int MSG_CHAOFENG = 11343;
	public const int MSG_WENHOU_1 = 11401;
	public const int MSG_LIANJIE_SHIBAI = 21002;
	public const int FetchSkill = 1413175024;
	public const int ACHE_KAIKA_HONG_0 = 2083;
	public const int SetLastHp = 1353966323;
	public const int S_QiangGong = 20004;
	public const int ACHE_YQVIP_2_1 = 2631;
	public const int MSG_RENWUKUAISUANNIU = 15012;
	public const int MSG_BISAIJIESUAN_3 = 11757;
	public const int MSG_WENHOU_3 = 11403;
	public const int MSG_BISAIDENGDAI_4 = 11504;
	public const int MSG_FENJIE_KAPAI = 10214;
	public const int S_ChongSheng = 20032;
	public const int MSG_BAOZANGKAICAI_1 = 11921;
	public const int ACHE_SUMRECHANRGE_1 = 20201;
	public const int MSG_XIANCHUZHUGONG = 12108;
	public const int S_ZhenLie = 20083;
	public const int MSG_PAIMINGJIANGLI_8 = 11128;
	public const int FetchEquipSkillReady = 1057078869;
	public const int S_SiNue = 20062;
	/// <summary>
	/// TextConfirmBox, TextTips, TextHint and TextNotify are 1 to 4. As with FailTip, 0 is not
	/// among them.
	/// </summary>
	public const int TextConfirmBox = 1;
	public const int MSG_BISAIYAJUN_2 = 11536;
	public const int MSG_BISAICANYU_2 = 11540;
	public const int Cron_CloseSumLogin = 20;
	public const int MSG_BEIDINGHAO = 21008;
	public const int MSG_BISAITISHI_14 = 11714;
	public const int MSG_XIANSHITISHI_23 = 19023;
	public const int MSG_LIANBINGTISHI_5 = 15105;
	public const int MSG_BISAITISHI_28 = 11728;
	public const int MSG_GUANZHU_1 = 11741;
	public const int MSG_QIANDAO_3 = 13203;
	public const int MSG_BISAIJINJI_1 = 11537;
	public const int MSG_MIMA_CUOWU = 21003;
	public const int MSG_YAOQINGDUIHUA_5 = 14116;
	public const int MSG_BISAITISHI_23 = 11723;
	public const int MSG_PINGSHOU_3 = 11334;
	public const int MSG_FUFEITISHI_5 = 21024;
	public const int RankContestFreshTm = 2100;
	public const int MSG_BISAIYAOQING_7 = 11797;
	public const int S_FanJian = 20184;
	public const int ACHE_YQDJ_25_1 = 2611;
	public const int LockPut = 74367223;
	public const int Hong = 6;
	public const int Gong = 1;
	public const int MSG_FENJIE_3 = 10232;
	public const int MSG_DENGJI_PVP_1 = 10403;
	public const int S_LangCe = 20154;
	public const int MSG_YIJIAN_KAIBAO = 10215;
	public const int ACHE_LIANSHENG_1 = 2202;
	public const int MSG_GUANZHAN_2 = 11782;
	public const int FetchJiangSkillReady = 318889738;
	public const int S_JiYong = 20176;
	public const int MSG_VIP_JIEMIAN_2 = 13106;
	public const int ACHE_GUANJIE_1 = 2112;
	public const int Support = 11;
	public const int MSG_FMT_JIANG_HUN = 10228;
	public const int S_ChuanJia = 20022;
	public const int ACHE_YEXIN_0 = 2310;
	public const int MSG_MINGRENCHADUI_2 = 11602;
	public const int ReadyBefore = 185892207;
	public const int MSG_SHENMISHANGRENDUIHUA_3 = 13008;
	public const int Yong = 2;
	public const int ACHIEVEMENT_10 = 10;
	public const int ACHE_JUNZHU_0 = 2302;
	public const int MSG_HAOYOUYAOQING_1 = 14201;
	public const int MSG_PAIMING_10 = 11010;
	public const int MSG_PAIMING_11 = 11011;
	public const int SetFlag3 = 464202106;
	public const int MSG_HAOYOUYAOQING_4 = 14204;
	public const int F_IgnoreExtraDef = 17;
	public const int S_MaYuanYi = 20039;
	public const int MSG_HUODONGSHANGDIAN_5 = 22205;
	public const int MSG_ZAIXIANJIANGLI_1 = 22301;
	public const int MSG_ZAIXIANJIANGLI_2 = 22302;
	public const int WeiHe = 1244845991;
	public const int MSG_LIANBINGTISHI_11 = 15111;
	public const int ACHE_TOUXIANG_1 = 2222;
	public const int ACHE_TOUXIANG_0 = 2221;
	public const int MSG_BISAIFANGJIAN_2 = 11802;
	/// <summary>
	/// MSG_TIANFUCHONGZHI_4 ends its run at 10324. MSG_TIANFUBINGZHONG_1 (10331) and
	/// MSG_JINENGDIANSHUOMING_1 (10332) start the next block of ten rather than continuing this
	/// one.
	/// </summary>
	public const int MSG_TIANFUCHONGZHI_4 = 10324;
	public const int MSG_BISAIFANGJIAN_5 = 11805;
	public const int PreFightBefore1 = 365037998;
	public const int OffToRemainTop = 1121626382;
	public const int S_NiLuan = 20190;
	public const int MSG_MASHANG_1 = 10023;
	public const int S_QiYuan = 20119;
	public const int ZhuiJi = 928829900;
	public const int GetCard = 847938833;
	public const int PreFightAfter10 = 1997650467;
	public const int SetAtk = 1207713639;
	public const int MSG_XIANSHITISHI_30 = 19030;
	public const int ACHE_GUANJIE_5 = 2116;
	public const int ACHE_YQVIP_7_3 = 2683;
	public const int ElitePoint = 12;
	public const int ACHE_CHONGZHI_2 = 2063;
	public const int MSG_HUI_HE = 11301;
	public const int MSG_CHENGZAN_2 = 11407;
	public const int MSG_LIANBINGTISHI_6 = 15106;
	public const int ACHE_KAHE_2 = 2073;
	public const int S_PoZhen = 20080;
	public const int MSG_BISAIANNIU_1 = 11523;
	public const int BOOTCAMP_BATTLE_MENU_PRAISE = 10033;
	public const int MSG_GUANZHAN_5 = 11785;
	public const int MSG_GOUMAILIANGCAO_3 = 11945;
	public const int MSG_LUEDUO_2 = 11952;
	public const int MSG_PAIMING_7 = 11007;
	public const int BingFa_HuWei = 5104;
	public const int MSG_DIYIGUAN_1 = 12103;
	public const int MSG_SHENMISHANGRENDUIHUA_4 = 13009;
	public const int MSG_PAOMADENG_1 = 22101;
	public const int MSG_BISAICANJIA_1 = 11527;
	public const int JinQun = 10;
	public const int HandToOffByPly = 216697062;
	public const int S_GuoHeChaiQiao = 20047;
	public const int WuQi = 16;
	public const int MSG_TILIBUZU_1 = 13405;
	public const int ACHE_SHANGREN_0 = 2011;
	public const int MSG_TIANFUTISHI_4 = 12130;
	public const int MSG_XIANSHITISHI_24 = 19024;
	public const int MSG_SHANGRENDUIHUA_5 = 13005;
	public const int AddTrigA = 1081067469;
	public const int S_ZhanQi = 20034;
	public const int MSG_WUFALIANJIE = 21007;
	public const int S_HuJu = 20156;
	public const int MSG_ZHENLIEXIANZHI_1 = 10231;
	public const int MSG_SHENMISHANGRENDUIHUA_2 = 13007;
	public const int MSG_SHANGRENSHUAXIN_2 = 13020;
	public const int MSG_CHONGZHIDUIHUA_5 = 13015;
	public const int NextRound = 1955942448;
	public const int MSG_GUOGUANZHANJIANG_1 = 12119;
	public const int MSG_GOUMAIYUEKA_1 = 13017;
	public const int MSG_CARDSET_EMPTY = 11102;
	public const int MSG_CHAOFENG_4 = 11430;
	public const int ACHE_WU_TRAIN_1 = 21031;
	public const int MSG_PAIMINGJIANGLI_9 = 11129;
	public const int MSG_SAODANGXIANZHI_3 = 11108;
	public const int MSG_VIP_SHOUCHONG_2 = 13124;
	public const int PreFightBefore5 = 432148474;
	public const int MSG_KAIFANGPAIMING_1 = 12122;
	public const int BOOTCAMP_ENTER_CONTEST = 10050;
	public const int Iron = 10;
	public const int MSG_HECHENGZHIYIN_1 = 12132;
	public const int BOOTCAMP_ACHIEVE_SOUL = 10024;
	public const int MSG_CHONGZHIDUIHUA_2 = 13012;
	public const int MSG_LUEDUO_1 = 11951;
	public const int MSG_BISAITISHI2_2 = 11772;
	public const int MSG_XIANSHITISHI_4 = 19004;
	public const int BOOTCAMP_ENTER_DRILL = 10059;
	public const int MSG_JIANSHANGDUIHUA_5 = 13026;
	public const int ACHE_SUMRECHANRGE_4 = 20204;
	public const int Define_FlashSale = 11;
	public const int MSG_RENSHU = 11306;
	public const int Lv = 2;
	public const int ACHE_JUNSHI_0 = 2304;
	public const int MulExtraDef = 731538404;
	public const int Define_GetElitePoint_1 = 8;
	public const int MSG_PINGSHOU_4 = 11335;
	public const int BOOTCAMP_SKIP = 10042;
	public const int MSG_VIP_CUICU_1 = 13110;
	public const int MulExtraAtk = 144863969;
	public const int DeadAfter = 1429288559;
	public const int MSG_VIP_MAITIANFU_1 = 13112;
	public const int ACHE_WU_TRAIN_4 = 21034;
	public const int MSG_SONG = 11305;
	public const int S_JuDun = 20007;
	public const int BlackDiamond = 8;
	public const int MSG_FENJIEZIKA_1 = 13408;
	public const int S_MingShi = 20188;
	public const int Cron_Hour = 26;
	public const int F_Strong = 12;
	public const int MSG_CUICU_1 = 11411;
	public const int MSG_RENSHU_3 = 11424;
	public const int FightSecond = 1524161009;
	public const int InOffDoExtra = 961901916;
	public const int MSG_TIANFUXUEXI_6 = 10316;
	public const int MSG_DENGDAICHUZHAN = 11318;
	public const int MSG_DENGDAIQIPAI = 11319;
	public const int MSG_QIANDAO_2 = 13202;
	public const int MSG_ZBSKILLLVUP_4 = 10712;
	public const int Cron_OpenSingleRecharge = 14;
	public const int MSG_SAODANGXIANZHI_1 = 11106;
	public const int MSG_BISAIDATA_4 = 11520;
	public const int MSG_QIANDAO_5 = 13205;
	public const int MSG_PAOMADENG_2 = 22102;
	public const int BOOTCAMP_ONECLICK_DECOMPOSE = 10036;
	public const int BOOTCAMP_SWAP_MORE_CARD_2 = 10020;
	public const int S_KaiYong = 20112;
	public const int MSG_JIAOPENGYOU = 11308;
	public const int InOffDos = 1502741327;
	public const int MSG_KAIFANGPVP_1 = 12121;
	public const int ACHE_GUANJIE_0 = 2111;
	public const int S_HuoGong = 20001;
	public const int SetHpBy = 1358385806;
	public const int MSG_TIEKUANGBUZU_1 = 10702;
	public const int MSG_KONGXIAN = 14117;
	public const int MSG_BISAIDATA_3 = 11519;
	public const int ACHE_QUN_TRAIN_6 = 21046;
	public const int S_FenYong = 20077;
	public const int ACHIEVEMENT_2 = 2;
	public const int S_LeiTing = 20021;
	public const int MSG_CUICU_3 = 11413;
	public const int BOOTCAMP_WANCHENGRENWU = 10062;
	public const int PreFightBefore4 = 448926093;
	public const int MSG_BISAIDENGDAITISHI_1 = 19101;
	public const int F_MDef = 14;
	public const int BottomRight = 8;
	public const int OffToRemainBot = 1321032148;
	public const int DeadBefore = 1153907424;
	public const int MSG_LONGJING = 10017;
	public const int BOOTCAMP_BATTLE_DEFENCE = 10029;
	public const int LeiQun = 9;
	public const int PreFightFirst = 195541854;
	public const int MSG_SHANG_WEI_YONG_YOU = 10104;
	public const int MSG_TIANFUXUEXI_8 = 10318;
	public const int MSG_RENWUSHUAXIN = 15008;
	public const int MSG_BISAITISHI_18 = 11718;
	public const int MSG_BISAITISHI_1 = 11701;
	public const int MSG_GM_UNKNOWN = 20000;
	public const int ReadyFirst = 1943111978;
	public const int MSG_MAIGUANQIACISHU_1 = 11112;
	public const int MSG_CHONGMING = 14001;
	public const int MSG_BISAIDENGDAITISHI_10 = 19110;
	public const int MSG_PAIMINGJIANGLI_4 = 11124;
	public const int MSG_LINGTIAOZHANQUAN_1 = 11114;
	public const int S_JiZhi = 20098;
	public const int MSG_BISAIDENGDAITISHI_2 = 19102;
	public const int AddCardTop = 1763558477;
	public const int BOOTCAMP_REMOVE_CARDSET = 10015;
	public const int MSG_ZHENLIEXIANZHI = 10216;
	public const int MSG_GUANZHAN_4 = 11784;
	public const int S_LuoYing = 20078;
	public const int MSG_FENJIE_KAPAI_1 = 10225;
	public const int MSG_BISAICHAZHAO_1 = 11514;
	public const int ACHE_RENWU_3 = 2214;
	public const int ACHE_QIANDAO_2 = 2003;
	public const int F_Weak = 11;
	public const int Cost = 5;
	public const int ChgTarget = 2057062926;
	public const int MSG_GOUMAIZHANSHI_1 = 14010;
	public const int MSG_BISAITISHI_24 = 11724;
	public const int MSG_TOUXIANG_2 = 14012;
	public const int BOOTCAMP_BATTLE_ANTIBINT0 = 10030;
	public const int MSG_BISAITISHI_4 = 11704;
	public const int TextHint = 3;
	public const int S_GuiCai = 20072;
	public const int ACHE_YQVIP_10_3 = 2713;
	public const int ACHE_GUANJIE_19 = 2130;
	public const int MSG_BISAIYAOQING_1 = 11791;
	public const int MSG_BISAISHIJIAN_1 = 11533;
	public const int MSG_BISAIBAOMING_1 = 11505;
	public const int MSG_RENWUWEIWANCHENG = 15009;
	public const int Random = 1091948930;
	public const int S_ZaiZhan = 20038;
	public const int MSG_HEIKADUIHUAN_1 = 10602;
	public const int MSG_BISAIFAJIANG_1 = 11531;
	public const int MSG_VIP_CHAOFENG_1 = 13127;
	public const int MSG_QIECUO_4 = 14126;
	public const int S_ShaXue = 20035;
	public const int MSG_VIP_KAICAI_2 = 13129;
	public const int PreFightAfter7 = 2072052263;
	public const int MSG_BISAIANNIU_4 = 11526;
	public const int MSG_CHOGNFUTIANJIA = 14104;
	public const int ACHE_QUN_TRAIN_1 = 21041;
	public const int S_ZhenFen = 20015;
	public const int BOOTCAMP_SAVE_INVALID_CARDSET0 = 10045;
	public const int Top = 1;
	public const int S_NuTao = 20002;
	public const int MSG_ZHENLIE_2 = 10220;
	public const int MSG_BISAITISHI_25 = 11725;
	public const int PreFightBefore6 = 415370855;
	public const int MSG_HAOYOUYAOQING_8 = 14208;
	public const int Cron_Drill_QunXiong = 11;
	public const int MSG_PINGSHOU_6 = 11337;
	public const int StealSkill = 149557917;
	public const int MSG_ZBSKILLLVUP_1 = 10706;
	public const int MSG_DENGDAIHUANPAI = 11317;
	public const int BOOTCAMP_CARDSET_WEI = 10000;
	public const int ACHE_YQVIP_5_4 = 2664;
	public const int FailTipCard = 1;
	public const int MSG_BISAIYAOQING_3 = 11793;
	public const int MSG_SHANCHUHAOYOU = 14111;
	public const int ACHE_CHONGZHI_0 = 2061;
	public const int MSG_FAN_HUI = 10107;
	public const int MSG_BINGLIZHI_2 = 12115;
	public const int MSG_YAOQINGDUIHUA_1 = 14112;
	public const int BOOTCAMP_RAPID_LEVEUP = 10035;
	public const int MSG_DANJISHOUPAITISHI = 11326;
	public const int MSG_BISAIYAOQING_5 = 11795;
	public const int MSG_SHANGDIANZHIYIN_7 = 12007;
	public const int S_LianZhuJian = 20005;
	public const int ZhuGong = 3;
	public const int F_FuJiang = 25;
	public const int MSG_WUJIANGPUZHIYIN_2 = 12127;
	public const int RemainToHand = 295752941;
	public const int MSG_HUODONGSHANGDIAN_1 = 22201;
	public const int ACHE_YQVIP_3_0 = 2640;
	public const int WinBefore = 1887879378;
	public const int MSG_WANJIAMINGZI = 14120;
	public const int Jin = 5;
	public const int MSG_KAMAIWAN = 22006;
	public const int Title = 7;
	public const int MSG_QIECUO_8 = 14130;
	public const int MSG_GAIMING_3 = 14004;
	public const int MSG_WUJIANGPUZHIYIN_1 = 12126;
	public const int MSG_QIECUO_11 = 14133;
	public const int MSG_SHANGRENDUIHUA_2 = 13002;
	public const int MSG_FANGSHOU = 11321;
	public const int S_JiuZhu = 20079;
	public const int MSG_BISAIBAOMING_2 = 11506;
	public const int MSG_LIAOTIAN_2 = 14138;
	public const int F_DecADmg = 9;
	public const int FightBefore = 1248847650;
	public const int Actions = 1717548292;
	public const int BOOTCAMP_FRIEND = 10011;
	public const int MaxEliteNum = 3;
	public const int S_YiZhong = 20087;
	public const int MSG_SHANGDIANZHIYIN_2 = 12002;
	public const int MSG_STARTTIME = 22002;
	public const int MSG_PAIMING_2 = 11002;
	public const int MSG_TIANFUCHONGZHI_3 = 10323;
	public const int Left = 3;
	public const int MSG_BISAIJIESUAN_1 = 11755;
	public const int Define_JueZhan = 2;
	public const int BOOTCAMP_CHANGE_PHOTO = 10060;
	public const int MSG_WENHOU_4 = 11404;
	public const int JinNang = 2;
	public const int Cron_CloseSingleRecharge = 15;
	public const int ACHIEVEMENT_8 = 8;
	/// <summary>
	/// The nine position constants form a 3×3 grid numbered row by row, with value = 3·row +
	/// column. Counting from 0 at the top left, Center is 3·1 + 1 = 4 and BottomRight is 3·2 + 2 =
	/// 8. Row and column can be recovered as value / 3 and value % 3.
	/// </summary>
	public const int TopLeft = 0;
	public const int MSG_FANGSHOUJILU_4 = 11914;
	public const int ACHE_YQVIP_3_4 = 2644;
	public const int FailTipTrick = 3;
	public const int ShopNormal = 0;
	public const int LeftInc = 1619171620;
	public const int MSG_LINGQUPAIZU_2 = 10224;
	public const int FightBefore0 = 1076412758;
	public const int MSG_LIANBINGTISHI_4 = 15104;
	public const int Card = 4;
	public const int ACHE_JIYE_0 = 2305;
	public const int MSG_YUEKAGOUMAI_1 = 13305;
	public const int MSG_MINGRENCHADUI_5 = 11605;
	public const int Wei = 1;
	public const int MSG_WUJIANGPUZHIYIN_3 = 12128;
	public const int Cheng = 5;
	public const int BOOTCAMP_BUY_MAKE_CARD_STENGTH = 10061;
	public const int ACHE_QIANDAO_0 = 2001;
	public const int ACHE_BYQDJ_3 = 2803;
	public const int MSG_TIANFUXUEXI_7 = 10317;
	public const int S_NiZi = 20161;
	public const int MSG_QIPAI = 11304;
	public const int MSG_XIAOHAOYUANBAO = 11316;
	public const int MSG_FANGYULI = 12118;
	public const int HandToOffOption = 38077139;
	public const int FailTipAgain = 4;
	public const int JunZhu = 2;
	public const int MSG_ZUI_DUO = 10209;
	public const int MSG_VIP_JIEMIAN_3 = 13107;
	public const int MSG_JIANSHANGDUIHUA_3 = 13024;
	public const int Say = 732370432;
	public const int S_MuBing = 20033;
	public const int S_HunFu = 20133;
	public const int TextTips = 2;
	public const int MSG_LINGQULIBAO_4 = 21104;
	public const int MSG_FANGSHOUJILU_2 = 11912;
	public const int S_XiXue = 20026;
	public const int MSG_LUEDUOTISHI_2 = 11942;
	public const int Cron_RefreshContestRank = 2;
	public const int Define_Famous = 99;
	public const int MSG_FUFEITISHI_3 = 21021;
	public const int MSG_HONG_KA_TI_SHI = 10208;
	public const int ACHE_KAIKA_ZI_0 = 2081;
	public const int MSG_JUJUE = 14109;
	public const int MSG_FEIYONGBUZU_1 = 10226;
	public const int MSG_XIANSHITISHI_9 = 19009;
	public const int ClearSkillCard = 2141041429;
	public const int ACHE_YQVIP_1_2 = 2622;
	public const int LeftDec = 1466585704;
	public const int S_FuJi = 20108;
	public const int MSG_JINDUTISHI = 15005;
	public const int MSG_XIANSHITISHI_10 = 19010;
	public const int ACHE_BYQDJ_2 = 2802;
	public const int MSG_RENSHU_5 = 11426;
	public const int YiCi = 5;
	public const int S_XuZu = 20158;
	public const int MSG_TIANJIAHAOYOU = 14101;
	public const int MSG_DUIHUAN_JINBI = 10213;
	public const int MSG_CHONGZHIDUIHUA_1 = 13011;
	public const int InRemainCondDo = 586946963;
	public const int MSG_CHENGGONGFASONG1 = 14107;
	public const int MSG_CHONGLIANCHENGGONG = 21009;
	public const int S_SheXiGai = 20061;
	public const int ClearFlag3 = 306371965;
	public const int MSG_TOUXIANG_1 = 14011;
	public const int MSG_GOU_MAI = 15002;
	public const int BOOTCAMP_ENTER_BAG = 10006;
	public const int MSG_SHUOHUATAIKUAI_1 = 11329;
	public const int MSG_BISAIYAOQING_2 = 11792;
	public const int MSG_BISAIJINJI_2 = 11538;
	public const int MSG_XIANSHITISHI_17 = 19017;
	public const int MSG_BAOZANGKAICAI_6 = 11926;
	public const int MSG_SHANGRENDUIHUA_4 = 13004;
	public const int MSG_DUANKAI_LIANJIE = 21001;
	public const int PutCardEquip = 1419507016;
	public const int ShopMakeCard = 4;
	public const int MakeCardChip = 13;
	public const int MSG_XIANSHITISHI_20 = 19020;
	public const int MaPi = 64;
	public const int S_ZiShou = 20189;
	public const int ACHE_YQVIP_1_1 = 2621;
	public const int Fragment = 11;
	public const int MSG_HECHENGZHIYIN_2 = 12133;
	public const int DeskToRemainBot = 623840530;
	public const int MSG_BINGZHONGKEZHI_2 = 12110;
	public const int MSG_ZHANGHAOCHONGFU = 21017;
	public const int MSG_MAITIAOZHANQUAN_2 = 11110;
	public const int S_ShiJi = 20160;
	public const int MSG_TIANFUGOUMAI_3 = 10303;
	public const int MSG_BISAIJIANGLI_1 = 11751;
	public const int MSG_XIANSHITISHI_31 = 19031;
	public const int Cron_LoadRankContest = 3;
	public const int MSG_LIANBINGTISHI_8 = 15108;
	public const int S_ZhengMou = 20145;
	public const int PutCard = 213006012;
	public const int ACHE_GUANJIE_4 = 2115;
	public const int MSG_SHANGDIANZHIYIN_4 = 12004;
	public const int ACHE_HONGKA_0 = 2313;
	public const int ACHE_GUANJIE_15 = 2126;
	public const int Ready = 197800596;
	public const int MSG_BISAITISHI_21 = 11721;
	public const int ACHE_GetElitePoint_2 = 20302;
	public const int MSG_JIANSHANGZHIYIN_2 = 12138;
	public const int MSG_BISAITISHI_27 = 11727;
	public const int ShowRemainDo = 643335785;
	public const int MSG_BISAIFANGJIAN_1 = 11801;
	public const int Antibiont = 1055709795;
	public const int MinePower = 9;
	public const int MSG_BAOZANGKAICAI_2 = 11922;
	public const int MSG_TIHUAN = 11314;
	public const int DeadFirst = 2128111395;
	public const int MSG_BINGLIZHI_1 = 12114;
	public const int DoByCond = 1955862721;
	public const int MSG_JIANCEXINBAN_2 = 21027;
	public const int ACHIEVEMENT_5 = 5;
	public const int MSG_PAIMINGJIANGLI_7 = 11127;
	public const int ExtraDef = 15;
	public const int MSG_LIANBINGTISHI_12 = 15112;
	public const int ACHE_FIRST_SWAP_CARD = 100;
	public const int MSG_VIP_SHOUCHONG_1 = 13123;
	public const int MSG_ZHENGZAICHONGLIAN = 21018;
	public const int Cron_ResetContestCount = 4;
	public const int MSG_HECHENGXIANZHI = 10217;
	public const int MSG_SHOU_YE = 10101;
	public const int S_SuZheng = 20088;
	public const int ACHE_GUANJIE_14 = 2125;
	public const int ACHE_YQVIP_9_0 = 2700;
	public const int S_LongDan = 20067;
	public const int MSG_FUFEITISHI_2 = 21020;
	public const int PreFightBefore = 588649579;
	public const int MSG_BISAITISHI2_4 = 11774;
	public const int S_LeiJi = 20003;
	public const int UpdHpByBsCost = 606194111;
	public const int MSG_YOUJIAN_1 = 21301;
	public const int MSG_YAOQINGDUIHUA_3 = 14114;
	public const int S_RouBo = 20150;
	public const int OrigA = 6;
	public const int BOOTCAME_MINERAL_QUN = 10069;
	public const int MSG_XIANSHITISHI_12 = 19012;
	public const int S_LuoYi = 20009;
	public const int MSG_BISAITISHI_11 = 11711;
	public const int InOffDo = 1668086950;
	public const int MSG_KUAISUFUZHI_1 = 21501;
	public const int BOOTCAMP_SWAP_CARD = 10018;
	public const int ACHE_GUANJIE_9 = 2120;
	public const int JianShou = 157500920;
	public const int ACHE_SHENGJI_1 = 2032;
	public const int Jiang = 1;
	public const int OffToDesk = 34101506;
	public const int ACHE_SHENGJI_0 = 2031;
	public const int S_LiuLi = 20130;
	public const int NextTurn = 999133255;
	public const int ACHE_YQVIP_10_0 = 2710;
	public const int MSG_WENHOU_2 = 11402;
	public const int JuQing = 9;
	public const int ACHE_YQDJ_5_2 = 2602;
	public const int MSG_CHENGZAN = 11312;
	public const int S_TuXi = 20013;
	public const int Dead = 482366791;
	public const int MSG_PAIMING_4 = 11004;
	public const int MSG_FANGSHOUTISHI = 11322;
	public const int MSG_BISAITISHI2_7 = 11777;
	public const int DeskToRemainTop = 647448640;
	public const int MSG_LUEDUOTISHI_1 = 11941;
	public const int S_HuangTian = 20056;
	public const int S_HuZhu = 20129;
	public const int MaxElitePoint = 30;
	public const int ACHE_YQVIP_6_3 = 2673;
	public const int S_ZhiYan = 20018;
	public const int S_FuYu = 20019;
	public const int BOOTCAME_MINERAL_WU = 10068;
	public const int MSG_GOU_MAI_SHANG_PIN_3 = 10205;
	public const int MSG_LIANBINGTISHI_7 = 15107;
	public const int MSG_LIANBINGTISHI_3 = 15103;
	public const int MSG_SINGLERECHARGE = 22001;
	public const int PreFightBefore3 = 331482760;
	public const int MSG_BISAITISHI_19 = 11719;
	public const int MSG_XIANSHITISHI_2 = 19002;
	public const int MSG_DENGJI_RENWU_1 = 10404;
	public const int WuHu = 4;
	public const int MSG_JNSKILLLVUP_3 = 10705;
	public const int MSG_BINGZHONG = 12113;
	public const int Fang = 8;
	public const int MSG_MAIGUANQIACISHU_2 = 11113;
	public const int Mei = 4;
	public const int MSG_PINGSHOU_1 = 11332;
	public const int MSG_BISAIDATA_2 = 11518;
	public const int Lei = 4;
	public const int ACHE_YQVIP_2_4 = 2634;
	public const int ACHE_GUANJIE_10 = 2121;
	public const int MSG_KAPAIZHANSHI_3 = 14008;
	public const int Hei = 7;
	public const int MSG_KAIBAOXIANG_1 = 11201;
	public const int MSG_XIANSHITISHI_1 = 19001;
	public const int MSG_YAOQINGDUIHUA_4 = 14115;
	public const int ACHE_QIANDAO_3 = 2004;
	public const int MSG_RENSHU_2 = 11423;
	public const int MSG_ZHENGZAIGENGXIN = 21013;
	public const int S_RuoYu = 20104;
	public const int S_BoMing = 20142;
	public const int S_HuFu = 20103;
	public const int S_JuJian = 20102;
	public const int SetFlag2 = 480979725;
	public const int BOOTCAMP_BATTLE_GIVEUP = 10028;
	public const int ACHE_GET_BAG_WEI = 1000;
	public const int S_JiJiang = 20100;
	public const int MSG_DIYIGUAN_3 = 12105;
	public const int S_MaZhen = 20095;
	public const int S_KuiShi = 20093;
	public const int RemainCountA = 786796455;
	public const int MSG_BISAIDATA_1 = 11517;
	public const int ACHE_YQVIP_2_0 = 2630;
	public const int Cron_CloseSumRecharge = 22;
	public const int MSG_PAIMING_9 = 11009;
	public const int UpdHpByBsHp = 1950914486;
	public const int S_FuZhan = 20081;
	public const int MSG_XIANSHITISHI_3 = 19003;
	public const int MSG_BISAICANJIA_2 = 11528;
	public const int MSG_SHAN_CHU_ZHEN_LIE = 10201;
	public const int S_ShiChong = 20084;
	public const int DeadSecond = 364850383;
	public const int ACHE_YQVIP_3_2 = 2642;
	public const int S_QiCao = 20082;
	public const int UpdExtraDef = 977854145;
	public const int MSG_SHIWU_2 = 11417;
	public const int MSG_BISAITISHI2_3 = 11773;
	public const int BOOTCAMP_RESET_GENIUS = 10040;
	public const int BOOTCAMP_CARDSET_SHU = 10003;
	public const int MSG_BISAIGUANJUN_1 = 11529;
	public const int AddCardBot = 1978836755;
	public const int MSG_TILIGOUMAI_2 = 13403;
	public const int MSG_FENJIE_1 = 10211;
	public const int S_HuiJia = 20068;
	public const int MSG_YUANBAODAITI_1 = 13016;
	public const int S_QiPaiBa = 20030;
	public const int BOOTCAMP_CARDSET_QUN = 10005;
	public const int ACHIEVEMENT_9 = 9;
	public const int Soul = 2;
	public const int Sfx = 850064028;
	public const int MSG_JUMPBAN = 22004;
	public const int BOOTCAMP_ENTER_LEADER_CARD = 10041;
	public const int MSG_MINGRENCHADUI_1 = 11601;
	public const int CondAnd = 695442078;
	public const int ACHE_GUANJIE_17 = 2128;
	public const int ACHE_YQVIP_9_4 = 2704;
	public const int BOOTCAMP_ENTER_PVP_CHIBI = 10026;
	public const int UpdExtraDefByAsHp = 886421464;
	public const int MSG_CHENGZAN_4 = 11409;
	public const int MSG_BISAILISHI_1 = 11534;
	public const int ShouJun = 1;
	public const int MSG_BISAIDENGDAI_3 = 11503;
	public const int MSG_QIANDAO_6 = 13206;
	public const int ACHE_FUZI_0 = 2308;
	public const int MSG_TIANFUBINGZHONG_1 = 10331;
	public const int MSG_TOUXIANG_3 = 14013;
	public const int MSG_HEIKACHUCHU_1 = 10235;
	public const int MSG_VIP_JINBIDUIHUAN_1 = 13122;
	public const int S_WangQue = 20040;
	public const int S_CiXiong = 20042;
	public const int HandToOffForceAll = 1903553780;
	public const int ACHE_YQVIP_1_3 = 2623;
	public const int MSG_TUICHUTISHI = 21011;
	public const int S_JiFeng = 20043;
	public const int BOOTCAMP_ONECLICK_OPENBAG = 10038;
	public const int S_LongLin = 20044;
	public const int MSG_TIANFUCHONGZHI_2 = 10322;
	public const int S_WanJianQiFa = 20046;
	public const int S_QuSiBa = 20053;
	public const int MSG_LUEDUO_3 = 11953;
	public const int MSG_PAIMINGJIANGLI_5 = 11125;
	public const int ACHE_WEI_TRAIN_3 = 21013;
	public const int PreReady = 56355429;
	public const int MSG_GOU_MAI_SHANG_PIN_2 = 10204;
	public const int MSG_CHONG_ZHI = 13101;
	public const int HuangJin = 6;
	public const int MSG_BINGZHONGKEZHI_4 = 12112;
	public const int MSG_GAIMING_5 = 14017;
	public const int S_QiXi = 20174;
	public const int MSG_JIN_BI_BU_ZU = 10008;
	public const int BingFa_FanZhi = 5101;
	public const int DiffHPB = 5;
	public const int OrigB = 7;
	public const int S_FangShouYouShi = 20069;
	public const int MSG_VIP_KAICAI_1 = 13128;
	public const int MSG_CHENGGONGTIANJIA = 14108;
	public const int ACHE_FIRST_RECHARGE3 = 1103;
	public const int ACHE_GUANJIE_3 = 2114;
	public const int ACHE_FIRST_RECHARGE = 1100;
	public const int MSG_LINGQULIBAO_7 = 21107;
	public const int S_HouShouYi = 20052;
	public const int S_ZhuiJi = 20024;
	public const int ACHE_SHU_TRAIN_3 = 21023;
	public const int MSG_KAIBAOXIANG_4 = 11204;
	public const int MSG_BISAITISHI_26 = 11726;
	public const int RemainCountB = 803574074;
	public const int MSG_PAIMING_5 = 11005;
	public const int S_ChengZhi = 20127;
	public const int Zi = 4;
	public const int UpdExtraAtkByAsHp = 1347575521;
	public const int S_PoFa = 20051;
	public const int F_MulDmg = 4;
	public const int BOOTCAME_MINERAL = 10065;
	public const int MSG_YI_JIAN_KAI_BAO = 10207;
	public const int Zhi = 1;
	public const int S_LeiTingWanJun = 20058;
	public const int S_HouShouEr = 20059;
	public const int S_TianHuo = 20060;
	public const int MSG_BISAIYAOQING_4 = 11794;
	public const int ExistInOff = 1417216432;
	/// <summary>
	/// The other MSG_QIECUO_n values follow 14122 + n for n from 1 to 14 (MSG_QIECUO_1 = 14123,
	/// MSG_QIECUO_14 = 14136). MSG_QIECUO_15 does not continue that run: it is 11104, between
	/// MSG_CARDSET_NO_SELECTION (11103) and MSG_JINRUXIANZHI_1 (11105). A range check over 14123 to
	/// 14136 will not include it.
	/// </summary>
	public const int MSG_QIECUO_15 = 11104;
	public const int MSG_CHONGZHIDUIHUA_4 = 13014;
	public const int F_RefreshAtk = 10;
	public const int Cron_CheckActivity = 25;
	public const int ACHE_SUMCOST_2 = 20102;
	public const int S_WuWei = 20065;
	public const int MSG_GOU_MAI_SHANG_PIN_1 = 10203;
	public const int MSG_BAOZANGKAICAI_13 = 11933;
	public const int S_WuShuang = 20025;
	public const int MSG_TIANFUCHONGZHI_1 = 10321;
	public const int MSG_BISAIFAQI_2 = 11511;
	public const int MSG_GONGJILI_1 = 12120;
	public const int MSG_GUANZHAN_3 = 11783;
	public const int MSG_MINGRENPAIDUI_2 = 11607;
	public const int ACHE_LIANSHENG_2 = 2203;
	public const int MSG_JINENGZHIYIN_1 = 12131;
	public const int MSG_CUICU_2 = 11412;
	public const int LastHp = 16;
	public const int MSG_JIANSHANGDUIHUA_1 = 13022;
	public const int S_ShenDuan = 20089;
	public const int S_PoJia = 20091;
	public const int MSG_KONGMINGZI = 21005;
	public const int MSG_RENWUKUAISUWANCHENG = 15011;
	public const int MSG_XIANSHITISHI_26 = 19026;
	public const int MSG_BISAITISHI_6 = 11706;
	public const int Define_ShouChong = 1;
	public const int ShopMystery = 1;
	public const int MSG_FENJIE_2 = 10212;
	public const int CheckSoldier = 8583631;
	public const int MSG_SHIWU_5 = 11420;
	public const int MSG_MINGZIERROR_1 = 21401;
	public const int MSG_MINGRENPAIDUI_3 = 11608;
	public const int ACHE_YQVIP_2_3 = 2633;
	public const int MSG_DENGJI_WUCHAO_1 = 10405;
	public const int S_HongYuan = 20114;
	public const int S_DuoShi = 20115;
	public const int MSG_BAOZANGKAICAI_17 = 11937;
	public const int S_GuZheng = 20122;
	public const int S_JieYou = 20124;
	public const int S_NiXi = 20125;
	public const int S_ZhuiYi = 20128;
	public const int S_LianJi = 20187;
	public const int MSG_QIPAITISHI_1 = 11339;
	public const int S_ZhiChi = 20134;
	public const int S_GuHuo = 20139;
	public const int S_YongSi = 20132;
	public const int S_XianQi = 20143;
	public const int Cron_Drill_WeiGuo = 8;
	public const int S_HongYan = 20110;
	public const int MSG_BISAIYAOQING_6 = 11796;
	public const int S_HuoLuan = 20148;
	public const int S_QiBing = 20149;
	public const int MSG_QUXIAOZHANSHI_1 = 14009;
	public const int S_ZhuiSha = 20151;
	public const int S_QingNang = 20153;
	public const int S_JiCe = 20172;
	public const int MSG_BISAIGUANJUN_2 = 11530;
	public const int ZhuangBei = 3;
	public const int ACHE_SHENMI_1 = 2022;
	public const int S_YongJue = 20163;
	public const int S_QiaoBian = 20165;
	public const int S_ZongShi = 20167;
	public const int ACHE_YQVIP_9_2 = 2702;
	public const int ACHE_GUANJIE_11 = 2122;
	public const int S_KeJi = 20169;
	public const int MSG_GAIMING_2 = 14003;
	public const int Sex = 8;
	public const int ACHIEVEMENT_1 = 1;
	public const int MSG_VIP_REWARD_2 = 13103;
	public const int S_ShuShen = 20180;
	public const int MSG_BISAITISHI_2 = 11702;
	public const int PreFightAfter8 = 1887498454;
	public const int Qiang = 4;
	public const int S_TianYi = 20182;
	public const int T_DecHpM = 1;
	public const int MSG_XIANSHITISHI_18 = 19018;
	public const int S_XiongRu = 20183;
	public const int BOOTCAMP_ENTER_LEAGUE = 10058;
	public const int ACHE_FIRST_RECHARGE2 = 1102;
	public const int S_YuTu = 20191;
	public const int ACHE_DABAOXIANG_0 = 2101;
	public const int MSG_XIANSHITISHI_6 = 19006;
	public const int MSG_SHANGDIANZHIYIN_5 = 12005;
	public const int MSG_PAIMING_8 = 11008;
	public const int ShopRecharge = 2;
	public const int BOOTCAMP_ENTER_PROFITTER = 10063;
	public const int BingFa_ZhenShou = 5102;
	public const int UpdHpByAsHp = 1993859033;
	public const int MSG_OVERTIME = 22003;
	public const int MSG_CHONGZHIDUIHUA_3 = 13013;
	public const int MSG_YUANBAO = 10010;
	public const int MSG_XIANSHITISHI_28 = 19028;
	public const int MSG_PAIZUMING_2 = 10230;
	public const int MSG_JIANCEXINBAN_1 = 21026;
	public const int MSG_BISAIDENGDAITISHI_9 = 19109;
	public const int ACHE_WEI_TRAIN_6 = 21016;
	public const int MSG_BISAIDENGDAITISHI_5 = 19105;
	public const int S_ShiJun = 20105;
	public const int MSG_LINGQULIBAO_5 = 21105;
	public const int ACHE_DABAOXIANG_2 = 2103;
	public const int BOOTCAMP_CARDSET_WU = 10004;
	public const int CondOr = 675311980;
	public const int S_ZhongHun = 20111;
	public const int ACHE_WEI_TRAIN_4 = 21014;
	public const int ACHE_FlashSale = 20401;
	public const int S_SheFu = 20178;
	public const int MSG_BISAIDENGDAITISHI_7 = 19107;
	public const int MSG_BAOZANGKAICAI_4 = 11924;
	public const int MSG_ZHIYIN_2 = 12102;
	public const int MSG_CHAOFENG_3 = 11429;
	public const int MSG_MINGZIERROR_2 = 21402;
	public const int S_BaoSi = 20155;
	public const int MSG_BISAITISHI_10 = 11710;
	public const int ACHE_YQVIP_10_1 = 2711;
	public const int BOOTCAMP_ENTER_CARDSET = 10002;
	public const int MSG_DUQIANM_1 = 11331;
	public const int MSG_PAIMINGJIANGLI_6 = 11126;
	public const int S_QianXi = 20101;
	public const int MSG_YIDUIDONGXI_4 = 10021;
	public const int MSG_BISAITISHI_7 = 11707;
	public const int MSG_QIPAITISHI_3 = 11341;
	public const int S_ZhiMingYiJi = 20048;
	public const int S_TiaoZhen = 20138;
	public const int MSG_XINBANBEN = 21012;
	public const int MSG_SHANGRENSHUAXIN_1 = 13019;
	public const int MSG_XIANSHITISHI_11 = 19011;
	public const int S_XiSheng = 20006;
	public const int BOOTCAMP_RECIEVE_REWARD = 10009;
	public const int MSG_SHANGDIANZHIYIN_1 = 12001;
	public const int BOOTCAMP_TRAIN = 10017;
	public const int MSG_TIANFUXUEXI_5 = 10315;
	public const int CardSet = 6;
	public const int Cron_OpenSumRecharge = 21;
	public const int MSG_BISAIJIESUAN_2 = 11756;
	public const int MSG_PAOMADENG_3 = 22103;
	public const int MSG_HUODONGSHANGDIAN_2 = 22202;
	public const int MSG_HUODONGSHANGDIAN_4 = 22204;
	public const int S_FenXun = 20118;
	public const int MSG_TILIBUZU_2 = 13406;
	public const int MSG_VIP_JIEMIAN_1 = 13105;
	/// <summary>
	/// SpecialA/B, OnDeskA/B, DiffHPA/B and OrigA/B take the eight values 0 to 7 in pairs, so each
	/// A value is even and its B partner is one higher: OrigA = 6, OrigB = 7. The similarly named
	/// CondA, CondB, HandCountA and HandCountB are large values and are not part of this sequence.
	/// </summary>
	public const int SpecialA = 0;
	public const int MSG_YUAN_BAO_BU_ZU = 10009;
	public const int MSG_BISAIFANGJIAN_7 = 11807;
	public const int MSG_BISAIFAQI_4 = 11513;
	public const int S_SongCi = 20086;
	public const int S_HuoShui = 20096;
	public const int BOOTCAMP_SAVE_INVALID_CARDSET1 = 10046;
	public const int Cron_OpenSumCost = 23;
	public const int F_JinNang = 1;
	public const int MSG_VIP_CHENGZAN_1 = 13111;
	public const int S_QiuYuan = 20063;
	public const int MSG_BISAIFAJIANG_2 = 11532;
	public const int MSG_SHIWU_1 = 11416;
	public const int MSG_JUJUE1 = 14110;
	public const int MSG_BISAITISHI_22 = 11722;
	public const int S_NiePan = 20181;
	public const int MSG_YONG_WAN = 10210;
	public const int BOOTCAMP_ENTER_SHOP_MYSTERY = 10008;
	public const int ACHE_WEI_TRAIN_5 = 21015;
	public const int MSG_YIDUIDONGXI_3 = 10020;
	public const int S_JiaoDou = 20136;
	public const int MSG_SHANGRENDUIHUA_1 = 13001;
	public const int MSG_BU_ZHEN = 10102;
	public const int MSG_ZHANDOUDIAOXIAN = 21014;
	public const int MSG_TOUXIANG_5 = 14015;
	public const int S_GangLie = 20177;
	public const int ACHE_GET_BAG_WU = 1001;
	public const int MSG_LING_QU = 15001;
	public const int MSG_VIP_REWARD_1 = 13102;
	public const int ACHE_SHANGREN_2 = 2013;
	public const int ACHE_GUANJIE_6 = 2117;
	public const int BOOTCAMP_SWAP_MORE_CARD_3 = 10021;
	public const int S_DuanChang = 20073;
	public const int MSG_RENWUSHUAXINWENBEN = 15010;
	public const int MSG_BAOZANGKAICAI_14 = 11934;
	public const int MSG_JINENGDIANSHUOMING_1 = 10332;
	public const int WinAfter = 829751245;
	public const int ACHE_FAQI_2 = 2243;
	public const int ExtraAtk = 14;
	public const int BOOTCAMP_ELITE_STAGE = 10052;
	public const int ShuiQun = 8;
	public const int S_SiJian = 20157;
	public const int MSG_BAOZANGKAICAI_12 = 11932;
	public const int BOOTCAMP_BATTLE_ANTIBINT1 = 10031;
	public const int BOOTCAMP_ATTENDMATCH = 10071;
	public const int ACHE_SUMCOST_1 = 20101;
	public const int ACHE_YQVIP_5_2 = 2662;
	public const int MinePowerRecover = 3;
	public const int RealFightBefore = 221999162;
	public const int MSG_YIDUIDONGXI_1 = 10018;
	public const int S_QuHu = 20071;
	public const int S_AnXi = 20175;
	public const int BOOTCAMP_BATTLE_MENU_LAUGH = 10064;
	public const int BOOTCAMP_ONECLICK_OPENCARD = 10048;
	public const int S_ZhengJun = 20159;
	public const int ACHE_GUANJIE_18 = 2129;
	public const int MSG_BISAITISHI_12 = 11712;
	public const int S_WuXieKeJi = 20045;
	public const int Shu = 2;
	public const int ExtendBag = 5;
	public const int MSG_TEST_2 = 2;
	public const int Cron_OpenFamous = 27;
	public const int S_LongJuan = 20020;
	public const int ACHE_SHU_TRAIN_2 = 21022;
	public const int MSG_TIANFUTISHI_5 = 12136;
	public const int S_MaYuanYi1 = 20050;
	public const int BOOTCAMP_ENTER_PVP_WUCHAO = 10025;
	public const int MSG_VIP_KAICAI_3 = 13130;
	public const int ACHE_SHU_TRAIN_5 = 21025;
	public const int MSG_FMT_BAO_CUN = 10007;
	public const int MSG_DIYIGUAN_5 = 12107;
	public const int BOOTCAMP_LOCK_CONTEST_LEVEL = 10047;
	public const int MSG_DENGJI_PAIMING_1 = 10406;
	public const int MSG_RECONNECTFAIL = 21015;
	public const int MSG_TIANFUGOUMAI_1 = 10301;
	public const int MSG_BISAIFANGJIAN_4 = 11804;
	public const int Define_GetElitePoint_2 = 9;
	public const int UpdExtraAtk = 1831690556;
	public const int BOOTCAMP_SIGNIN_VIP = 10054;
	public const int PreFightAfter9 = 1904276073;
	public const int MSG_TIHUANDUOZHANG_1 = 11338;
	public const int BOOTCAMP_SHOW_COST_LACK = 10057;
	public const int Cron_Test = 1;
	public const int MSG_QU_XIAO = 10002;
	public const int MSG_LIANBINGTISHI_2 = 15102;
	public const int MSG_LIANBINGTISHI_9 = 15109;
	public const int MSG_JIAZIJI = 14122;
	public const int ACHE_QIANDAO_1 = 2002;
	public const int BOOTCAMP_SIGNIN_MONTH_CARD = 10055;
	public const int MSG_VIP_JIEMIAN_5 = 13109;
	public const int ActionsDie = 973960746;
	public const int T_DecHpA = 2;
	public const int MSG_SHUGUO = 10013;
	public const int ACHE_HEBEITINGZHU_0 = 2316;
	public const int MSG_BAO_CUN = 10108;
	public const int PreFightAfter = 1853008298;
	public const int ACHE_TAOPAI_0 = 2041;
	public const int ACHE_TAOPAI_1 = 2042;
	public const int ACHE_JINENG_0 = 2051;
	public const int ACHE_JINENG_1 = 2052;
	public const int Center = 4;
	public const int MSG_TIANFUTISHI_3 = 12125;
	public const int ShopActivity = 5;
	public const int MSG_KAIBAOXIANG_2 = 11202;
	public const int ACHE_FAQI_1 = 2242;
	public const int Bai = 1;
	public const int MSG_TIANFUGOUMAI_7 = 10307;
	public const int ACHE_TAOPAI_2 = 2043;
	public const int Feng = 2;
	public const int MSG_BAOZANGKAICAI_15 = 11935;
	public const int S_YinBing = 20168;
	public const int MSG_TOUXIANG_4 = 14014;
	public const int MSG_GAIMING_4 = 14005;
	public const int MSG_CHUZHAN = 11320;
	public const int ACHE_RENWU_1 = 2212;
	public const int Cron_RefreshTask = 12;
	public const int DoByCondSpec = 477471042;
	public const int FailTipStrong = 5;
	public const int ACHE_KAHE_0 = 2071;
	public const int MSG_LIANBINGTISHI_15 = 15115;
	public const int MSG_XIANSHITISHI_25 = 19025;
	public const int MSG_BISAIDENGDAITISHI_6 = 19106;
	public const int MSG_FANGSHOUJILU_5 = 11915;
	public const int BeforeDead = 1941350044;
	public const int MSG_VIP_YIJIANFENJIE_1 = 13114;
	public const int ACHIEVEMENT_4 = 4;
	public const int MSG_ZHEN_LIE = 10109;
	public const int MSG_QIECUO_7 = 14129;
	public const int ACHIEVEMENT_7 = 7;
	public const int S_JunXing = 20092;
	public const int ACHE_SHENGJI_2 = 2033;
	public const int S_QiangYuan = 20135;
	public const int ACHE_BAOMA_0 = 2311;
	public const int S_WeiYi = 20126;
	public const int ACHE_FIRST_RECHARGE1 = 1101;
	public const int ACHE_YQDJ_5_0 = 2600;
	public const int ACHE_YQDJ_25_0 = 2610;
	public const int ACHE_YQVIP_5_3 = 2663;
	public const int CheckDead = 1079863729;
	public const int ACHIEVEMENT_12 = 12;
	public const int S_JiSha = 20029;
	public const int MSG_PINGSHOU_2 = 11333;
	public const int ACHE_YQVIP_3_1 = 2641;
	public const int ACHE_YQVIP_4_2 = 2652;
	public const int ACHE_YQVIP_4_3 = 2653;
	public const int ACHE_YQVIP_4_4 = 2654;
	public const int Poison = 1010720977;
	public const int ACHE_YQVIP_7_0 = 2680;
	public const int MSG_FREEZE = 21028;
	public const int ACHE_YQVIP_8_0 = 2690;
	public const int PreFight = 507093968;
	public const int HandToOffForce = 617311285;
	public const int S_KangLei = 20057;
	public const int ACHE_SUMRECHANRGE_6 = 20206;
	public const int CondB = 66416781;
	public const int MSG_VIP_CHONGZHITIANFU_1 = 13118;
	public const int MSG_ZU_KA = 10106;
	public const int MSG_SHIWU_4 = 11419;
	public const int ACHE_QUN_TRAIN_3 = 21043;
	public const int MSG_ZBSKILLLVUP_2 = 10707;
	public const int MSG_WEIWANCHENG = 21010;
	
	public const int Define_DiscountGiftPack = 16;

	/// <summary>
	/// ACHE_Buy_GiftPack_n is 20500 + n for n from 1 to 7. This band follows ACHE_GetElitePoint_n
	/// (20300 + n) and ACHE_FlashSale, ACHE_MakeEquip and ACHE_MakeTips (20401, 20411, 20412).
	/// </summary>
	public const int ACHE_Buy_GiftPack_1 = 20501;
	public const int ACHE_Buy_GiftPack_2 = 20502;
	public const int ACHE_Buy_GiftPack_3 = 20503;
	public const int ACHE_Buy_GiftPack_4 = 20504;
	public const int ACHE_Buy_GiftPack_5 = 20505;
	public const int ACHE_Buy_GiftPack_6 = 20506;
	public const int ACHE_Buy_GiftPack_7 = 20507;
	public const int Zong = 8;
	public const int MSG_XIANSHILIBAO_1 = 22311;
	
	
	/// <summary>
	/// The array is static and not readonly, so any code can replace it or overwrite its entries.
	/// Its nine entries line up with the CardColor constants by index: positions 2 to 6 match
	/// CardColorGreen to CardColorRed, and positions 7 and 8 match CardColorBlack and
	/// CardColorBrown. Indexes 0 and 1, which include CardColorWhite, hold string.Empty. The length
	/// 9 equals CardMaxColor, so any index of 9 or more throws IndexOutOfRangeException.
	/// </summary>
	public static string[] ColorNumber = {
		string.Empty, string.Empty, 
		"2EAE01", "258AD0", "CC05FE", "FF9935","FF4637", //绿，蓝，紫，橙，红
		"808080","9b5031",
	};
	/// <summary>
	/// Battle slots are numbered from 1 to 4, not from 0. An array indexed directly by slot number
	/// would need length MaxBattleSlot + 1, or the index must be reduced by one.
	/// </summary>
	public const int BattleSlotSupport = 1;
	public const int BattleSlotJiang = 2;
	public const int BattleSlotZhuangBei = 3;
	public const int BattleSlotJinNang = 4;
	
	/// <summary>
	/// MaxBattleSlot and MaxBattleHandCard are both 4 but are separate settings. Changing one has
	/// no effect on the other.
	/// </summary>
	public const int MaxBattleSlot = 4;
	public const int MaxBattleHandCard = 4;

	/// <summary>
	/// The card skill stages are 0 to 4 (Ready, PreFight, Fight, Win, Dead). Only these small
	/// values are stage numbers; the large Ready, PreFight, Fight, Win and Dead constants elsewhere
	/// in the class have different values.
	/// </summary>
	public const int CardSkillStageReady = 0;
	public const int CardSkillStagePreFight = 1;
	public const int CardSkillStageFight = 2;
	public const int CardSkillStageWin = 3;
	public const int CardSkillStageDead = 4;
	
	/// <summary>
	/// The attribute indexes run 1 to 5 in the order Zhi, Yong, Mei, Fang, Fu. The standalone
	/// constants Zhi, Yong, Mei, Fang and Fu are the powers of two 1, 2, 4, 8 and 16 in the same
	/// order. Each flag equals 1 &lt;&lt; (index − 1): CardAttrIndexMei = 3 gives 1 &lt;&lt; 2 = 4,
	/// which is Mei.
	/// </summary>
	public const int CardAttrIndexZhi = 1;
	public const int CardAttrIndexYong = 2;
	public const int CardAttrIndexMei = 3;
	public const int CardAttrIndexFang = 4;
	public const int CardAttrIndexFu = 5;
	
	/// <summary>
	/// The enum is nested in the static class, so it is written DefineValue.STAKE_LEVEL. Its
	/// default value is STAKE_LEVEL_0. Casting an int outside 0 to 3 to this enum does not fail;
	/// the result is simply an unnamed enum value.
	/// </summary>
	public enum STAKE_LEVEL
    {
        STAKE_LEVEL_0 = 0,//最低
        STAKE_LEVEL_1 = 1,//初级
        STAKE_LEVEL_2 = 2,//中级
        STAKE_LEVEL_3 = 3,//高级
    };
	
	/// <summary>
	/// BattleModeNone is −1 so that it stays separate from the real modes 0 to 8. An int field left
	/// at its default value of 0 therefore reads as BattleModePVE, not BattleModeNone.
	/// </summary>
	public const int BattleModeNone = -1;
	public const int BattleModePVE = 0;
	public const int BattleModePVP = 1;
	public const int BattleModeFriend = 2;
	public const int BattleModeContest = 3;
	public const int BattleModeLeague = 4;
	public const int BattleModeDrill = 5;
	public const int BattleModeMine = 6;
	public const int BattleModeRace = 7;
	public const int BattleModeFame = 8;
	
	/// <summary>
	/// MineMaxPower repeats the value of MaxMinePower (30) under a second name. The two are
	/// independent constants, so an edit to one does not change the other.
	/// </summary>
	public const int MineMaxPower = 30;
	
	
	public const int CardColorWhite = 1; //白色
	public const int CardColorGreen = 2; //绿色
	public const int CardColorBlue = 3; //蓝色
	public const int CardColorPurple = 4; //紫色
	public const int CardColorOrange = 5; //橙色
	public const int CardColorRed = 6; //红色
	public const int CardColorBlack = 7; //黑色
	public const int CardColorBrown = 8;
	
	/// <summary>
	/// CardMaxColor is one more than the highest colour value (CardColorBrown = 8), so valid
	/// colours satisfy colour &lt; CardMaxColor. Index 0 belongs to no colour, which keeps the
	/// count at 9 and matches the length of ColorNumber.
	/// </summary>
	public const int CardMaxColor = 9;
	
	/// <summary>
	/// CardMaxMode is 4, the same value as Mode. These are separate constants, so changing one does
	/// not change the other.
	/// </summary>
	public const int CardMaxMode = 4;
	
	public const int CardStyleHero = 0;//武将卡
	public const int CardStyleEquip = 1;//装备卡
	public const int CardStyleMagic = 2;//锦囊卡
	/// <summary>
	/// Unlike CardMaxColor, CardMaxStyle counts styles that start at 0: the styles are 0, 1 and 2,
	/// giving 3. A valid style s satisfies 0 &lt;= s &lt; CardMaxStyle.
	/// </summary>
	public const int CardMaxStyle = 3;
	
	public const int CardMaterialCopper = 0;//铜材
	public const int CardMaterialSilver = 1;//银材
	public const int CardMaterialGold = 2;//金材
	
	public const int CardSetCostLackHint = 10;
	public const int CardSetMaxColorRed = 1;
	public const int CardSetNameLimit = 5;
	
	/// <summary>
	/// CardMaxMaterialCount is 3, the number of material values 0 (copper), 1 and 2. Valid material
	/// values are therefore below this count.
	/// </summary>
	public const int CardMaxMaterialCount = 3;
	
	public const int CardMaterialOffset = 10000;
	
	public const int ShopMysteryFreshCost = 20;
	
	public const int NormalCardExtendBagId = 1;
	
	public const int LeaderCardBaseId = 9001;
	
	public const int MonthCardValidDaysCount = 30; //!< 月卡有效期
	public const int MonthCardSignInReward = 100; //!< 月卡签到奖励
	public const int MaxBuyCoinCost = 150;
	public const int LeaderCardSilverLevel = 10;
	public const int LeaderCardGoldLevel = 20;
	
	/// <summary>
	/// The toggle group ids take each value from 1 to 23 exactly once. ToggleCardFilterMain and
	/// ToggleCardFilterMenu (8 and 9) lack "Group" in their names but still belong to this
	/// sequence, so the next new id is 24.
	/// </summary>
	public const int ToggleGroupCardBookCountry = 1;
	public const int ToggleGroupCardBookColor = 2;
	public const int ToggleGroupCardSetCreateCountry = 3;
	public const int ToggleGroupDropCard = 4;
	public const int ToggleGroupShopSwitch = 5;
	public const int ToggleGroupBattleOwnMenu = 6;
	public const int ToggleGroupBattleOppMenu = 7;
	public const int ToggleCardFilterMain = 8;
	public const int ToggleCardFilterMenu = 9;
	public const int ToggleGroupCardSetSelect = 10;
	public const int ToggleGroupLeaderCardSelect = 11;
	public const int ToggleGroupLeaderCardSelectMode = 12;
	public const int ToggleGroupBattleRulePage = 13;
	public const int ToggleGroupRewardPage = 14;
	public const int ToggleGroupRank = 15;
	public const int ToggleGroupMineType = 16;
	public const int ToggleGroupMineTime = 17;
	public const int ToggleGroupMineSpeed = 18;
	public const int ToggleGroupMineOneKeySpeed = 19;
	public const int ToggleGroupFameRequestType = 20;
	public const int ToggleGroupBarrageColorType = 21;
	public const int ToggleGroupBarrageSizeType = 22;
	public const int ToggleGroupBarrageThickType = 23;
	
	public const int WaitPutTimeLimit = 60;
	public const int WaitPutTimeCountDown = 20;
	public const int DropCardTimeLimit = 30;
	public const int SwapCardTimeLimit = 60;
	public const int MaxFriendCount = 100;
	public const int MaxLinQuLiBao = 20;
	
	/// <summary>
	/// Each of these seven word lists holds five message ids, copied from the constants when the
	/// class is initialized. The fields are static and not readonly, so changes to the arrays are
	/// seen by every caller. This list holds the consecutive values 14112 to 14116.
	/// </summary>
	public static int[] AddFriendWords = new int[]{
		MSG_YAOQINGDUIHUA_1,
		MSG_YAOQINGDUIHUA_2,
		MSG_YAOQINGDUIHUA_3,
		MSG_YAOQINGDUIHUA_4,
		MSG_YAOQINGDUIHUA_5,
	};
	/// <summary>
	/// Holds MSG_WENHOU_1 to _5, which are 11401 to 11405. The next list, PraiseWords, continues
	/// directly at 11406.
	/// </summary>
	public static int[] GreetWords = new int[]{
		MSG_WENHOU_1,
		MSG_WENHOU_2,
		MSG_WENHOU_3,
		MSG_WENHOU_4,
		MSG_WENHOU_5,
	};
	/// <summary>
	/// Holds MSG_CHENGZAN_1 to _5, which are 11406 to 11410 and follow directly after the
	/// GreetWords values.
	/// </summary>
	public static int[] PraiseWords = new int[]{
		MSG_CHENGZAN_1,
		MSG_CHENGZAN_2,
		MSG_CHENGZAN_3,
		MSG_CHENGZAN_4,
		MSG_CHENGZAN_5,
	};
	/// <summary>
	/// Holds MSG_CUICU_1 to _5, which are 11411 to 11415. The plain MSG_CUICU (11313) is not part
	/// of this list.
	/// </summary>
	public static int[] PressWords = new int[]{
		MSG_CUICU_1,
		MSG_CUICU_2,
		MSG_CUICU_3,
		MSG_CUICU_4,
		MSG_CUICU_5,
	};
	/// <summary>
	/// Holds MSG_SHIWU_1 to _5, which are 11416 to 11420. The next value, 11421, is
	/// MSG_NPC_DUIHUAA, so GiveUpWords starts one number later.
	/// </summary>
	public static int[] FaultWords = new int[]{
		MSG_SHIWU_1,
		MSG_SHIWU_2,
		MSG_SHIWU_3,
		MSG_SHIWU_4,
		MSG_SHIWU_5,
	};
	/// <summary>
	/// Holds MSG_RENSHU_1 to _5, which are 11422 to 11426. The plain MSG_RENSHU (11306) is not part
	/// of this list.
	/// </summary>
	public static int[] GiveUpWords = new int[]{
		MSG_RENSHU_1,
		MSG_RENSHU_2,
		MSG_RENSHU_3,
		MSG_RENSHU_4,
		MSG_RENSHU_5,
	};
	/// <summary>
	/// Holds MSG_CHAOFENG_1 to _5, which are 11427 to 11431, directly after GiveUpWords. The plain
	/// MSG_CHAOFENG (11343) is not part of this list.
	/// </summary>
	public static int[] LaughWords = new int[]{
		MSG_CHAOFENG_1,
		MSG_CHAOFENG_2,
		MSG_CHAOFENG_3,
		MSG_CHAOFENG_4,
		MSG_CHAOFENG_5,
	};
	
	/// <summary>
	/// All reward prefab paths share the "Prefabs/UI/Battle/BattleResult" prefix and differ only in
	/// the final word. A path can be checked by comparing that suffix; renaming the folder requires
	/// changing every one of these constants.
	/// </summary>
	public const string RewardCoinPrefabPath = "Prefabs/UI/Battle/BattleResultCoin";
	public const string RewardSoulPrefabPath = "Prefabs/UI/Battle/BattleResultSoul";
	public const string RewardIngotPrefabPath = "Prefabs/UI/Battle/BattleResultIngot";
	public const string RewardExpPrefabPath = "Prefabs/UI/Battle/BattleResultExp";
	public const string RewardGemPrefabPath = "Prefabs/UI/Battle/BattleResultGem";
	public const string RewardScorePrefabPath = "Prefabs/UI/Battle/BattleResultScore";
	public const string RewardBagPrefabPath = "Prefabs/UI/Battle/BattleResultBag";
	public const string RewardCardPrefabPath = "Prefabs/UI/Battle/BattleResultCard";
	public const string RewardSkillPointPrefabPath = "Prefabs/UI/Battle/BattleResultSkillPoint";
	public const string RewardBlackDiamondPrefabPath = "Prefabs/UI/Battle/BattleResultBlackDiamond";
	public const string RewardIronPrefabPath = "Prefabs/UI/Battle/BattleResultIron";
	public const string RewardMinePowerPrefabPath = "Prefabs/UI/Battle/BattleResultMinePower";
	public const string RewardFragmentPrefabPath = "Prefabs/UI/Battle/BattleResultFragment";
	public const string RewardNormalCardPrefabPath = "Prefabs/UI/Battle/BattleResultNormalCard";
	public const string RewardBlueCardPrefabPath = "Prefabs/UI/Battle/BattleResultBlueCard";
	public const string RewardPurpleCardPrefabPath = "Prefabs/UI/Battle/BattleResultPurpleCard";
	public const string RewardOrangeCardPrefabPath = "Prefabs/UI/Battle/BattleResultOrangeCard";
	public const string RewardRedCardPrefabPath = "Prefabs/UI/Battle/BattleResultRedCard";
	public const string RewardGreenCardPrefabPath = "Prefabs/UI/Battle/BattleResultGreenCard";
	public const string RewardElitePointPrefabPath = "Prefabs/UI/Battle/BattleResultElitePoint";
	public const int BootcampStageId = 1;
	/// <summary>
	/// RewardInterval is the only float constant in the class; the 3f suffix makes it a float
	/// literal. Assigning it to an int needs an explicit cast.
	/// </summary>
	public const float RewardInterval = 3f;
	
	public const int MaxQuestCount = 2;
	/// <summary>
	/// StrMaxNew is the text "99+", whose number is MaxNewCount − 1 followed by a plus sign. If
	/// MaxNewCount changes, this string must be edited by hand to keep the two consistent.
	/// </summary>
	public const int MaxNewCount = 100;
	public const string StrMaxNew = "99+";
	public const int LeaderCardResetCost = 300;
	public const int LeaderCardCostType = 1;
	public const int LeaderCardNameLimit = 4;
	public const int LeaderCardCostRapidLevelup = 20;
	public const int LeaderCardMaxGenius = 20;
	
	/// <summary>
	/// battleRuleList and rankRuleList hold {1, 2, 3} and {4}, which share no values. Both arrays
	/// are static and not readonly, so any code can swap in a different list.
	/// </summary>
	public static int[] battleRuleList = new int[] { 1, 2, 3 };
	public static int[] rankRuleList = new int[] { 4 };
	
	
	public const int TreasureBoxRewardGemCount = 5;
	public const int EliteStageOffset = 1000;
	/// <summary>
	/// FreeGoodsNormalId, DrillFastCost, MakeCardChangeCost and OtherCardBagItem_1 are static
	/// fields, not const. Their values are read at run time, and any code may reassign them, unlike
	/// the const members above.
	/// </summary>
	public static int FreeGoodsNormalId = 101;
	public static int DrillFastCost = 30;
	
	public const int GeniusPointCost = 20;
	public const int GeniusPointBuyCount = 10;
	
	/// <summary>
	/// Caches behind the array properties below. Each starts as null and is filled on the first
	/// read of its property. After that it is never cleared, so later changes to Prop.propAnyTime
	/// do not reach these arrays.
	/// </summary>
	private static int[] mCardSetCreateCost = null;
	private static int[] mRefreshGoodsXCost = null;
	private static int[] mBuyMakeCardPoint = null;
	private static int[] mSwapCardCountPrice = null;
	private static int[] mQuestCreateCost = null;
	private static int[] mLeaderCardCreateCost = null;
	private static int[] mShowCardSlotCost = null;
	
	/// <summary>
	/// LotteryList and LotteryCost have the same length and line up by index: position 0 pairs 1
	/// with 120 and position 1 pairs 5 with 550. Five single draws at 120 would come to 600, which
	/// is 50 more than the 550 entry.
	/// </summary>
	public static int[] LotteryList = { 1, 5 };
	public static int[] LotteryCost = { 120, 550 };
	public static int MakeCardChangeCost = 200;
	
	public static int OtherCardBagItem_1 = 99;
	
	
	
	/// <summary>
	/// This value is read fresh on every access and is not cached. It is therefore always based on
	/// the current PlayerData.Level.
	/// </summary>
	public static int CardSetMaxCardCost
	{
		get{
			// The level is read first and then used as the key into Prop.propLevel. The returned
			// Cost belongs to whatever level the player has at the moment of the call.
			int level = PlayerData.Level;
			return Prop.propLevel.Get(level).Cost;
		}
	}
	
	
	
	/// <summary>
	/// Builds the list once, on the first read, and returns the same array object on every later
	/// read. Empty and negative entries are left out, so the array length can be smaller than the
	/// number of rows in Prop.propAnyTime.
	/// </summary>
	public static int[] CardSetCreateCost
	{
		get
		{
			// A null cache means this is the first read. If Prop.propAnyTime has no matching rows,
			// the cache becomes an empty array rather than staying null, so the scan is not
			// repeated.
			if(mCardSetCreateCost == null)
			{
				List<int> costList = new List<int>();
				// Enumerating through DictionaryEntry means Prop.propAnyTime is a non-generic
				// dictionary. The array keeps whatever order that dictionary enumerates in;
				// nothing here sorts it, so an index does not map back to a particular key.
				foreach(System.Collections.DictionaryEntry element in Prop.propAnyTime)
				{
					// The cast throws InvalidCastException if any value in Prop.propAnyTime is not
					// an AnyTimeData. In that case the cache stays null and the next read tries
					// the whole scan again.
					AnyTimeData anyTimeData = (AnyTimeData)element.Value;
					// Only negative values are skipped, so 0 is kept as a real entry. For example,
					// rows holding 10, −1 and 0 give the array {10, 0}.
					if (anyTimeData.CardSetCostIngot >= 0)
					{
						costList.Add(anyTimeData.CardSetCostIngot);
					}
				}
				// The list is turned into an array once and stored. Every later reader receives
				// this same array object, so a write into one of its elements is seen by all
				// callers.
				mCardSetCreateCost = costList.ToArray();
			}
			// Returns the cached array object itself, not a copy, so callers share it.
			return mCardSetCreateCost;
		}
	}
	/// <summary>
	/// Works the same way as CardSetCreateCost but reads the RefreshGoodsX column and has its own
	/// cache, so each cost table is filled independently on its own first read.
	/// </summary>
	public static int[] RefreshGoodsXCost
	{
		get
		{
			if(mRefreshGoodsXCost == null)
			{
				List<int> refreshgoodsxcost = new List<int>();
				foreach(System.Collections.DictionaryEntry element in Prop.propAnyTime)
				{
					AnyTimeData anyTimeData = (AnyTimeData)element.Value;
					// Keeps RefreshGoodsX values of zero or more and drops rows holding a negative
					// value, so the array length is the number of non-negative rows.
					if (anyTimeData.RefreshGoodsX >= 0)
					{
						refreshgoodsxcost.Add(anyTimeData.RefreshGoodsX);
					}
				}
				// Stored once; from here on, changes to Prop.propAnyTime no longer reach this
				// array.
				mRefreshGoodsXCost = refreshgoodsxcost.ToArray();
			}
			return mRefreshGoodsXCost;
		}
	}
	
	/// <summary>
	/// Follows the same read-once pattern as the other cost tables, using the BuyMakeCardPoint
	/// column of each AnyTimeData row.
	/// </summary>
	public static int[] BuyMakeCardPoint
	{
		get
		{
			if(mBuyMakeCardPoint == null)
			{
				List<int> buymakecardpoint = new List<int>();
				foreach(System.Collections.DictionaryEntry element in Prop.propAnyTime)
				{
					AnyTimeData anyTimeData = (AnyTimeData)element.Value;
					// Values below 0 are dropped and 0 is kept, as in the other cost tables.
					if (anyTimeData.BuyMakeCardPoint >= 0)
					{
						buymakecardpoint.Add(anyTimeData.BuyMakeCardPoint);
					}
				}
				mBuyMakeCardPoint = buymakecardpoint.ToArray();
			}
			return mBuyMakeCardPoint;
		}
	}
	
	/// <summary>
	/// Same lazy build, reading the SwapCardCoin column into mSwapCardCountPrice. Its order is the
	/// enumeration order of Prop.propAnyTime.
	/// </summary>
	public static int[] SwapCardCountPrice
	{
		get
		{
			if (mSwapCardCountPrice == null)
			{
				List<int> costList = new List<int>();
				foreach(System.Collections.DictionaryEntry element in Prop.propAnyTime)
				{
					AnyTimeData anyTimeData = (AnyTimeData)element.Value;
					// Only non-negative SwapCardCoin values make it into the array. A table where
					// every row is negative gives an empty, non-null array.
					if (anyTimeData.SwapCardCoin >= 0)
					{
						costList.Add(anyTimeData.SwapCardCoin);
					}
				}
				mSwapCardCountPrice = costList.ToArray();
			}
			// Returns the shared cached array; callers should not write into it unless they intend
			// to change the value for every reader.
			return mSwapCardCountPrice;	
		}
	}
	
	/// <summary>
	/// Same read-once construction, using the TaskCostIngot column of each row and caching the
	/// result in mQuestCreateCost.
	/// </summary>
	public static int[] QuestCreateCost
	{
		get
		{
			
			if(mQuestCreateCost == null)
			{
				List<int> questcreatecost = new List<int>();
				foreach(System.Collections.DictionaryEntry element in Prop.propAnyTime)
				{
					AnyTimeData anyTimeData = (AnyTimeData)element.Value;
					// Rows with a negative TaskCostIngot are skipped, so the result can be shorter
					// than the table.
					if (anyTimeData.TaskCostIngot >= 0)
					{
						questcreatecost.Add(anyTimeData.TaskCostIngot);
					}
				}
				mQuestCreateCost = questcreatecost.ToArray();
			}
			return mQuestCreateCost;
		}
	}
	/// <summary>
	/// Same read-once construction, using the GeniusCostIngot column and caching the result in
	/// mLeaderCardCreateCost.
	/// </summary>
	public static int[] LeaderCardCreateCost
	{
		get
		{
			
			if(mLeaderCardCreateCost == null)
			{
				List<int> costList = new List<int>();
				foreach(System.Collections.DictionaryEntry element in Prop.propAnyTime)
				{
					AnyTimeData anyTimeData = (AnyTimeData)element.Value;
					// Keeps GeniusCostIngot values of zero or more; a row holding −1 adds nothing
					// to the array.
					if (anyTimeData.GeniusCostIngot >= 0)
					{
						costList.Add(anyTimeData.GeniusCostIngot);
					}
				}
				mLeaderCardCreateCost = costList.ToArray();
			}
			return mLeaderCardCreateCost;
		}
	}
	/// <summary>
	/// Same read-once construction, using the FrameCostIngot column and caching the result in
	/// mShowCardSlotCost.
	/// </summary>
	public static int[] ShowCardSlotCost
	{
		get
		{
			if(mShowCardSlotCost == null)
			{
				List<int> costList = new List<int>();
				foreach(System.Collections.DictionaryEntry element in Prop.propAnyTime)
				{
					AnyTimeData anyTimeData = (AnyTimeData)element.Value;
					// Negative FrameCostIngot values are left out, so rows with 5, −1 and 8
					// produce {5, 8}.
					if (anyTimeData.FrameCostIngot >= 0)
					{
						costList.Add(anyTimeData.FrameCostIngot);
					}
				}
				mShowCardSlotCost = costList.ToArray();
			}
			// Returns the cached array object; every caller after the first read receives this
			// same object.
			return mShowCardSlotCost;
		}
	}
}
}
