/*
 * Seeds a new database with starting bookkeeping data: two accounts and a two-level tree of
 * income, expense and transfer categories, with names read from the localized I18N resources. A
 * single static Init call opens one DBContext, queues every row with InsertOnSubmit and writes
 * them all with one SubmitChanges at the end. If building any row throws first, nothing queued is
 * written. Children name their parent by a literal ParentCategoryID rather than an object
 * reference, so the order of the top-level inserts is part of the data. Init reads nothing already
 * stored, so each call adds a full new set of rows.
 */
using MiniJi.DataBase;
using MiniJi.DataBase.DBContext;
using MiniJi.Resources.Localization;
using System;

namespace MiniJi.InitData
{
    /// <summary>
    /// Has no fields and keeps no state. All work happens in the static Init, so callers use it
    /// without creating an instance.
    /// </summary>
    public class DBMetadataInitializer
    {
        /// <summary>
        /// Builds 2 accounts and 65 categories in memory (13 top-level, 1 transfer row, 51
        /// children) and saves them with one SubmitChanges call. It takes no input and returns
        /// nothing. Failures surface only as exceptions, for example an IndexOutOfRangeException
        /// from the account name split. When that happens, SubmitChanges is never reached.
        /// </summary>
        public static void Init()
        {
            // The using block ties the context to this method, and it is disposed when Init
            // returns or throws. Inserts queued below must therefore be flushed by the
            // SubmitChanges inside this block, or they are lost. The first account takes part 0 of
            // the comma-separated DBEntry_account and DBEntry_accountDisc resources and is the
            // only account flagged IsDefault.
            using (var db = new DBContext())
            {
                //账户初始化
                db.AccountModels.InsertOnSubmit(new AccountModel()
                {
                    Name = I18N.DBEntry_account.Split(',')[0],
                    Desc = I18N.DBEntry_accountDisc.Split(',')[0],
                    AccountBalance = 0,
                    IsDefault = true,
                    CreateTime = DateTime.Now
                });
                // Takes part 1 of the same comma-separated resources, so each resource needs at
                // least two comma-separated entries. With a single entry, Split returns one
                // element and index 1 throws before anything is saved. Example: a resource value
                // "A,B" gives A to the default account above and B to this one. Both accounts
                // start with AccountBalance 0.
                db.AccountModels.InsertOnSubmit(new AccountModel()
                {
                    Name = I18N.DBEntry_account.Split(',')[1],
                    Desc = I18N.DBEntry_accountDisc.Split(',')[1],
                    AccountBalance = 0,
                    IsDefault = false,
                    CreateTime = DateTime.Now
                });
                //创建默认的收支分类
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_zhiyeshouru,
                    Type = 1,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_WorkIncome.jpg",
                    CreateTime = DateTime.Now
                });
                // Top-level categories use Classification 1 and set no ParentCategoryID. Type 1
                // marks income and Type 2 marks expense, matching the IncomeCategoryIcons and
                // ExpendCategoryIcons folders used with each value. The row above is the first
                // top-level insert and this is the second, which is why the income children
                // further down use ParentCategoryID 1 and 2.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_qitashouru,
                    Type = 1,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_OtherIncome.jpg",
                    CreateTime = DateTime.Now
                });
                // Third top-level insert and the first with Type 2. The children with
                // ParentCategoryID 3 reuse this same Clothes icon. BudgetTime packs the current
                // year and month into an int: ToString("yyyyMM") gives four year digits then two
                // month digits. So month 7 of year Y becomes the string for Y followed by 07,
                // which parses to Y * 100 + 7.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_yifushipin,
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Clothes.jpg",
                    CreateTime = DateTime.Now
                });
                // Fourth top-level insert. The three children with ParentCategoryID 4 share its
                // FoodDrinks icon. Top-level rows leave IsDefault unset, so they keep whatever
                // value CategoryModel gives by default.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_shipinjiushui,
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_FoodDrinks.jpg",
                    CreateTime = DateTime.Now
                });
                // Fifth top-level insert. The five children with ParentCategoryID 5 reuse its
                // House icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_jiajuwuye,
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_House.jpg",
                    CreateTime = DateTime.Now
                });
                // Sixth top-level insert. The three children with ParentCategoryID 6 reuse its
                // Traffic icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_xingchejitong,
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Traffic.jpg",
                    CreateTime = DateTime.Now
                });
                // Seventh top-level insert. The four children with ParentCategoryID 7 reuse its
                // Phone icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_jiaoliutongxun,
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Phone.jpg",
                    CreateTime = DateTime.Now
                });
                // Eighth top-level insert. The five children with ParentCategoryID 8 reuse its
                // Entertainment icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_xiuxianyule,
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Entertainment.jpg",
                    CreateTime = DateTime.Now
                });
                // Ninth top-level insert. The three children with ParentCategoryID 9 reuse its
                // Study icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_xuexijinxiu,// 学习进修
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Study.jpg",
                    CreateTime = DateTime.Now
                });
                // Tenth top-level insert. The four children with ParentCategoryID 10 reuse its
                // Gift icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_renqingwanlai,// 人情往来
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Gift.jpg",
                    CreateTime = DateTime.Now
                });
                // Eleventh top-level insert. The four children with ParentCategoryID 11 reuse its
                // Treatment icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_yiliaobaojian,// 医疗保健
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Treatment.jpg",
                    CreateTime = DateTime.Now
                });
                // Twelfth top-level insert. The five children with ParentCategoryID 12 reuse its
                // Insurance icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_jinrongbaoxian,// 金融保险
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Insurance.jpg",
                    CreateTime = DateTime.Now
                });
                // Thirteenth and last parent; 13 is the highest ParentCategoryID used below. A new
                // top-level row added above any of these inserts would shift the positions that
                // the literal child numbers count on.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    Name = I18N.DBEntry_qitazaxiang,// 其他杂项
                    Type = 2,
                    Classification = 1,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Others.jpg",
                    CreateTime = DateTime.Now
                });
                
                #region 分类详情，为了界面无需显示分类图片，此处分类图片采用分类父分类的图片
                // The only Type 3 row. It has Classification 1 like the parents, but no ImageUrl,
                // no IsDefault and no child pointing at it. It is inserted after the thirteen
                // parents, so its position does not disturb the numbers 1 to 13 used below. Moving
                // it above any parent would disturb them.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    // 转账
                    Name = I18N.DBEntry_zhuanzhang,
                    Type = 3,
                    Classification = 1,
                    BudgetTime =int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    CreateTime = DateTime.Now
                });
                // Children carry Classification 2 and name their parent with a literal
                // ParentCategoryID. The number is not linked to the inserted object. It matches
                // the intended parent only if the store numbers an empty category table 1, 2, 3 in
                // insertion order. This row and the next four point at the first top-level insert.
                // This is the only income child with IsDefault true.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    // 工资
                    Name = I18N.DBEntry_gongzishouru,
                    Type = 1,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = true,
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_Salary.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 1
                });
                // Income children do not reuse the parent's WorkIncome icon. Each has its own
                // image under IncomeCategoryIcons, unlike the expense children further down.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //利息
                    Name = I18N.DBEntry_lixishouru,
                    Type = 1,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_Interests.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 1
                });
                // Third of five children under position 1. Every child except the two defaults
                // (one income, one expense) sets IsDefault to false explicitly.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    // 加班
                    Name = I18N.DBEntry_jiabanshouru,
                    Type = 1,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_Bonus.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 1
                });
                // Like every row here, this one evaluates DateTime.Now separately for BudgetTime
                // and CreateTime. The timestamps of the rows can therefore differ by the small
                // time the method takes to build them.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //兼职
                    Name = I18N.DBEntry_jianzhishouru,
                    Type = 1,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_PartTimeJob.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 1
                });
                // Last child of position 1. The next row switches to ParentCategoryID 2.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //投资
                    Name = I18N.DBEntry_touzishouru,
                    Type = 1,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_Invest.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 1
                });
                // First of four children under the second top-level insert, again with its own
                // income icon rather than the parent's OtherIncome image.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    // 礼金
                    Name = I18N.DBEntry_lijinshouru,
                    Type = 1,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_gift.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 2
                });
                // Second child of position 2. BudgetAmount 0 means no budget amount is set for any
                // seeded category.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //中奖
                    Name = I18N.DBEntry_zhongjiangshouru,
                    Type = 1,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_Lottery.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 2
                });
                // Third child of position 2. Desc is set to an empty string, as on every seeded
                // category.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //意外来钱
                    Name = I18N.DBEntry_yiwailaiqian,
                    Type = 1,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_Unexpected.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 2
                });
                // Last income child. Every row after this has Type 2 and a ParentCategoryID from 3
                // to 13.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //经营所得
                    Name = I18N.DBEntry_jingyingsuode,
                    Type = 1,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/IncomeCategoryIcons/IncomeCategory_Manage.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 2
                });
                // The only expense child with IsDefault true. Together with the salary row at the
                // start of the children, this gives one default child per Type. It points at
                // position 3 and repeats that parent's Clothes icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //衣物饰品
                    Name = I18N.DBEntry_yifukuzi,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = true,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Clothes.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 3
                });
                // Second of the three children of position 3, sharing the Clothes icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //鞋帽饰品
                    Name = I18N.DBEntry_xiemaobaobao,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Clothes.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 3
                });
                // Last child of position 3.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //化妆饰品
                    Name = I18N.DBEntry_huazhuangshipin,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Clothes.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 3
                });
                // First of three children under position 4, using the parent's FoodDrinks icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //早午晚餐
                    Name = I18N.DBEntry_zaowuwancan,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_FoodDrinks.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 4
                });
                // Second child of position 4.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //烟酒茶
                    Name = I18N.DBEntry_yanjiucha,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_FoodDrinks.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 4
                });
                // Last child of position 4. The next rows move to ParentCategoryID 5.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //水果零食
                    Name = I18N.DBEntry_shuiguolingshi,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_FoodDrinks.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 4
                });
                // First of five children under position 5, all reusing the House icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //日常用品
                    Name = I18N.DBEntry_richangyongpin,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_House.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 5
                });
                // Second child of position 5.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //水电燃气
                    Name = I18N.DBEntry_shuidianmeiqi,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_House.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 5
                });
                // Third child of position 5.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //房租
                    Name = I18N.DBEntry_fangzu,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_House.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 5
                });
                // Fourth child of position 5.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //物业管理
                    Name = I18N.DBEntry_wuyeguanli,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_House.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 5
                });
                // Last child of position 5.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //维修保养
                    Name = I18N.DBEntry_weixiubaoyang,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_House.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 5
                });
                // First of three children under position 6, all with the Traffic icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //公共交通
                    Name = I18N.DBEntry_gonggongjiaotong,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Traffic.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 6
                });
                // Second child of position 6.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //打车租车
                    Name = I18N.DBEntry_dachezuche,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Traffic.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 6
                });
                // Last child of position 6.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //私家车费用
                    Name = I18N.DBEntry_sijiachefeiyong,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Traffic.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 6
                });
                // First of four children under position 7, all with the Phone icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //坐机费
                    Name = I18N.DBEntry_zuojifei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Phone.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 7
                });
                // Second child of position 7.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //手机费
                    Name = I18N.DBEntry_shoujifei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Phone.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 7
                });
                // Third child of position 7.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //上网费
                    Name = I18N.DBEntry_shangwangfei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Phone.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 7
                });
                // Last child of position 7.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //邮寄费用
                    Name = I18N.DBEntry_youjifei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Phone.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 7
                });
                // First of five children under position 8, all with the Entertainment icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //运动健身
                    Name = I18N.DBEntry_yundongjianjiang,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Entertainment.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 8
                });
                // Second child of position 8.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //赴宴聚会
                    Name = I18N.DBEntry_fubaijuhui,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Entertainment.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 8
                });
                // Third child of position 8.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //休闲玩乐
                    Name = I18N.DBEntry_xiuxianwanle,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Entertainment.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 8
                });
                // Fourth child of position 8.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //宠物宝贝
                    Name = I18N.DBEntry_chongwubaobei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Entertainment.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 8
                });
                // Last child of position 8.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //旅游度假
                    Name = I18N.DBEntry_lvyoudujia,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Entertainment.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 8
                });
                // First of three children under position 9, all with the Study icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //书报杂志
                    Name = I18N.DBEntry_shubaozazhi,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Study.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 9
                });
                // Second child of position 9.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //培训进修
                    Name = I18N.DBEntry_peixunjinxiu,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Study.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 9
                });
                // Last child of position 9.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //数码装备
                    Name = I18N.DBEntry_shumazhuangbei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Study.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 9
                });
                // First of four children under position 10, all with the Gift icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //送礼请客
                    Name = I18N.DBEntry_songliqingke,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Gift.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 10
                });
                // Second child of position 10.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //孝敬家长
                    Name = I18N.DBEntry_xiaojingjiazhang,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Gift.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 10
                });
                // Third child of position 10.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //還人钱物
                    Name = I18N.DBEntry_huanrenqianwu,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Gift.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 10
                });
                // Last child of position 10.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //赐赏捐款
                    Name = I18N.DBEntry_cishangjuankuan,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Gift.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 10
                });
                // First of four children under position 11, all with the Treatment icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //药品费
                    Name = I18N.DBEntry_yaopinfei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Treatment.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 11
                });
                // Second child of position 11.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //保健费
                    Name = I18N.DBEntry_baojianfei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Treatment.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 11
                });
                // Third child of position 11.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //美容费
                    Name = I18N.DBEntry_meirongfei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Treatment.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 11
                });
                // Last child of position 11.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //治疗费
                    Name = I18N.DBEntry_zhiliaofei,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Treatment.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 11
                });
                // First of five children under position 12, all with the Insurance icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //银行手续费
                    Name = I18N.DBEntry_yinhangshouxu,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Insurance.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 12
                });
                // Second child of position 12.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //投资亏损
                    Name = I18N.DBEntry_touzikuisun,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Insurance.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 12
                });
                // Third child of position 12.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //按揭还款
                    Name = I18N.DBEntry_anjiehuankuan,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Insurance.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 12
                });
                // Fourth child of position 12.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //消费税收
                    Name = I18N.DBEntry_xiaofeishuishou,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Insurance.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 12
                });
                // Last child of position 12.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                   //赔偿罚款
                    Name = I18N.DBEntry_peichangfakuan,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Insurance.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 12
                });
                // First of three children under position 13, the last parent, all with the Others
                // icon.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //其他支出
                    Name = I18N.DBEntry_qitazhichu,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Others.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 13
                });
                // Second child of position 13.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //意外丢失
                    Name = I18N.DBEntry_yiwaidiushi,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Others.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 13
                });
                // Last child inserted. A new child added under an existing parent only needs the
                // matching ParentCategoryID. A new parent must go after position 13 to leave the
                // existing numbers valid.
                db.CategoryModels.InsertOnSubmit(new CategoryModel()
                {
                    //烂账损失
                    Name = I18N.DBEntry_lanzhangsunshi,
                    Type = 2,
                    Classification = 2,
                    BudgetTime = int.Parse(DateTime.Now.ToString("yyyyMM")),
                    BudgetAmount = 0,
                    Desc = "",
                    IsDefault = false,
                    ImageUrl = "/Resources/Icons/ExpendCategoryIcons/ExpendCategory_Others.jpg",
                    CreateTime = DateTime.Now,
                    ParentCategoryID = 13
                });
                #endregion

                // Writes every queued account and category; until this call, none of the rows
                // above has reached the database. If it throws, the exception leaves Init, and the
                // using block still disposes the context.
                db.SubmitChanges();
            }
        }
    }
}
