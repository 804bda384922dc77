/*
 * Loads the shop catalogue from XML under xml/data/shop/ and answers lookups into it. Init first
 * reads the shared item records (name, price, detail, type) into a dictionary keyed by ID. It then
 * reads one list per category (basic looks, date looks, present looks, answers, pay choices and
 * premium packages), wrapping each parsed Field in its MetaData class. Each wrapper's item
 * property resolves the shared record by the same ID on every access, so the category files and
 * item_data must agree on IDs. Basic looks also feed the charisma total that updateCharisma
 * broadcasts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ShopManager : Singleton<ShopManager>
{
    private const string commonPath = "xml/data/shop/";

    #region Static Event

    /// <summary>
    /// Static, so listeners need no ShopManager reference; it is invoked only from updateCharisma.
    /// </summary>
    public static event Action<int> OnHeroineCharismaChange;
    public const int maxCharisma = 100;

    #endregion

    #region Meta Data

    Dictionary<string, ItemMetaData> itemData;

    public class ItemMetaData
    {
        public string ID = string.Empty;
        public string name = string.Empty;
        public int price = 0;
        public string detail = string.Empty;
        public int itemType = 0;
    }

    /// <summary>
    /// Indexes the dictionary directly, so an unknown ID throws KeyNotFoundException rather than
    /// returning null.
    /// </summary>
    public ItemMetaData getItemData(string ID)
    {
        return itemData[ID];
    }

    #region Basic Look

    /// <summary>
    /// Set only by Init; the private setter stops other classes from replacing the list, though its
    /// contents can still be modified.
    /// </summary>
    public List<BasicLookMetaData> basicLookData { get; private set; }

    public class BasicLookMetaData
    {
        public Field field;
        /// <summary>
        /// Looked up again on each access rather than stored, so it reflects itemData as last
        /// loaded and throws if field.ID has no item record.
        /// </summary>
        public ItemMetaData item { get { return Singleton<ShopManager>.Instance.getItemData(field.ID); } }


        public class Field
        {
            public string ID = string.Empty;
            public int charisma = 0;

            public string IconImage = string.Empty;

            public string face = string.Empty;
            public string hair = string.Empty;
            public string hairBack = string.Empty;
            public string set = string.Empty;

            public int hairType = 0;
        }
    }

    /// <summary>
    /// Linear scan that returns the first entry whose ID matches, or null when none does; the other
    /// category getters below work the same way.
    /// </summary>
    public BasicLookMetaData getBasicLookData(string ID)
    {
        for(int i=0;i<basicLookData.Count;i++)
        {
            if (basicLookData[i].field.ID == ID)
                return basicLookData[i];
        }
        return null;
    }

    /// <summary>
    /// Listeners receive the capped total from getTotalCharisma, not the amount of change.
    /// </summary>
    public void updateCharisma()
    {
        if (OnHeroineCharismaChange != null)
            OnHeroineCharismaChange(getTotalCharisma());
    }

    /// <summary>
    /// Sums the charisma of every basic look whose ID is in the bought-item list and caps the sum
    /// at maxCharisma. For example, owned looks worth 30, 50 and 40 give 120, which is returned as
    /// 100. With nothing bought, the result is 0.
    /// </summary>
    public int getTotalCharisma()
    {
        int _charisma = 0;
        for (int i = 0; i < Singleton<ShopManager>.Instance.basicLookData.Count; i++)
        {
            if (Singleton<DataTable>.Instance.ItemBuyList.ContainsItem(Singleton<ShopManager>.Instance.basicLookData[i].field.ID))
            {
                _charisma += Singleton<ShopManager>.Instance.basicLookData[i].field.charisma;
            }
        }
        return Mathf.Min(_charisma, maxCharisma);
    }

    #endregion

    #region DateLook

    public List<DateLookMetaData> dateLookData { get; private set; }

    public class DateLookMetaData
    {
        public Field field;
        public ItemMetaData item { get { return Singleton<ShopManager>.Instance.getItemData(field.ID); } }

        public class Field
        {
            public string ID = string.Empty;
            public int likePoint = 0;
            public int targetChIdx = 0;

            public string IconImage = string.Empty;

            public string face = string.Empty;
            public string hair = string.Empty;
            public string hairBack = string.Empty;
            public string set = string.Empty;

            public int hairType = 0;
        }
    }

    public DateLookMetaData getDateLookData(string ID)
    {
        for (int i = 0; i < dateLookData.Count; i++)
        {
            if (dateLookData[i].field.ID == ID)
                return dateLookData[i];
        }
        return null;
    }
    #endregion

    #region PresentLook

    public List<PresentLookMetaData> presentLookData { get; private set; }

    public class PresentLookMetaData
    {
        public Field field;
        public ItemMetaData item { get { return Singleton<ShopManager>.Instance.getItemData(field.ID); } }

        public class Field
        {
            public string ID = string.Empty;
            public int likePoint = 0;
            public int targetChIdx = 0;

            public string IconImage = string.Empty;

            public string hair = string.Empty;
            public string set = string.Empty;
        }
    }

    public PresentLookMetaData getPresentLookData(string ID)
    {
        for (int i = 0; i < presentLookData.Count; i++)
        {
            if (presentLookData[i].field.ID == ID)
                return presentLookData[i];
        }
        return null;
    }

    #endregion

    #region Answer

    public List<AnswerMetaData> answerData { get; private set; }

    public class AnswerMetaData
    {
        public Field field;
        public ItemMetaData item { get { return Singleton<ShopManager>.Instance.getItemData(field.ID); } }


        public class Field
        {
            public string ID = string.Empty;
            public int targetChIdx = 0;
        }
    }

    public AnswerMetaData getAnswerData(string ID)
    {
        for (int i = 0; i < answerData.Count; i++)
        {
            if (answerData[i].field.ID == ID)
                return answerData[i];
        }
        return null;
    }

    #endregion

    #region PayChoice

    public List<PayChoiceMetaData> payChoiceData { get; private set; }

    public class PayChoiceMetaData
    {
        public Field field;
        public ItemMetaData item { get { return Singleton<ShopManager>.Instance.getItemData(field.ID); } }
        public class Field
        {
            public string ID = string.Empty;
            public string storyXml = string.Empty;
            public int targetChIdx = 0;
        }
    }

    public PayChoiceMetaData getPayChoiceData(string ID)
    {
        for (int i = 0; i < payChoiceData.Count; i++)
        {
            if (payChoiceData[i].field.ID == ID)
                return payChoiceData[i];
        }
        return null;
    }
    #endregion

    public enum ITEMTYPE
    {
        BasicLook,
        DateLook,
        PresentLook,
        Answer,
        PayChoice,
		PremiumPackage
    }

    #region PremiumPackage

	public List<PremiumPackageMetaData> premiumPackageData { get; private set; }
	
    public class PremiumPackageMetaData
    {
		public Field field;
		public ItemMetaData item { get { return Singleton<ShopManager>.Instance.getItemData(field.ID); } }
		public class Field
        {
			public string ID = string.Empty;
			public string packageImg = string.Empty;
			public int origPrice = 0;
            public string IAP_product_ID = string.Empty;
        }
    }
	
	public PremiumPackageMetaData getPremiumPackageData(string ID)
	{
		for (int i = 0; i < premiumPackageData.Count; i++)
		{
			if (premiumPackageData[i].field.ID == ID)
				return premiumPackageData[i];
		}
		return null;
	}

    /// <summary>
    /// Matches on IAP_product_ID rather than the shop ID. The in-app purchase handler uses this to
    /// turn a store product id into its package, and it returns null when no package carries that
    /// product id.
    /// </summary>
    public PremiumPackageMetaData getPremiumPackageDataIAP(string product_ID)
    {
        for (int i = 0; i < premiumPackageData.Count; i++)
        {
            if (premiumPackageData[i].field.IAP_product_ID == product_ID)
                return premiumPackageData[i];
        }
        return null;
    }
    #endregion

    #endregion

    /// <summary>
    /// Rebuilds all lookups from the XML files. Item data is read first so that the item properties
    /// of the category entries have records to resolve. Calling this again replaces every list with
    /// new instances.
    /// </summary>
    public void Init()
	{
		itemData = new Dictionary<string, ItemMetaData>();
		var tmpItemData = XmlParser.Read<ItemMetaData>(commonPath + "item_data", false, false);
		for (int i = 0; i < tmpItemData.Count; i++)
		{
			// Dictionary.Add throws ArgumentException if two item records share an ID, which stops
			// Init before any category list is rebuilt.
			itemData.Add(tmpItemData[i].ID, tmpItemData[i]);
		}
		
		// Look
		var tmpBasicLookData = XmlParser.Read<BasicLookMetaData.Field>(commonPath + "basic_look_data", false, false);
		// Each parsed Field is wrapped in a new MetaData object in file order, so getBasicLookData
		// returns the earliest entry when an ID repeats.
		basicLookData = new List<BasicLookMetaData>();
		for (int i = 0; i < tmpBasicLookData.Count; i++)
		{
			BasicLookMetaData item = new BasicLookMetaData();
			item.field = tmpBasicLookData[i];
			basicLookData.Add(item);
		}
		
		var tmpDateLookData = XmlParser.Read<DateLookMetaData.Field>(commonPath + "date_look_data", false, false);
		dateLookData = new List<DateLookMetaData>();
		for (int i = 0; i < tmpDateLookData.Count; i++)
		{
			DateLookMetaData item = new DateLookMetaData();
			item.field = tmpDateLookData[i];
			dateLookData.Add(item);
		}
		
		var tmpPresentLookData = XmlParser.Read<PresentLookMetaData.Field>(commonPath + "present_look_data", false, false);
		presentLookData = new List<PresentLookMetaData>();
		for (int i = 0; i < tmpPresentLookData.Count; i++)
		{
			PresentLookMetaData item = new PresentLookMetaData();
			item.field = tmpPresentLookData[i];
			presentLookData.Add(item);
		}
		
		// Answer
		var tmpAnswerData = XmlParser.Read<AnswerMetaData.Field>(commonPath + "answer_data", false, false);
		answerData = new List<AnswerMetaData>();
		for (int i = 0; i < tmpAnswerData.Count; i++)
		{
			AnswerMetaData item = new AnswerMetaData();
			item.field = tmpAnswerData[i];
			answerData.Add(item);
		}
		
		// Pay
		var tmpPayChoiceData = XmlParser.Read<PayChoiceMetaData.Field>(commonPath + "pay_choice_data", false, false);
		payChoiceData = new List<PayChoiceMetaData>();
		for (int i = 0; i < tmpPayChoiceData.Count; i++)
		{
			PayChoiceMetaData item = new PayChoiceMetaData();
			item.field = tmpPayChoiceData[i];
			payChoiceData.Add(item);
		}
		
		// Premium
		var tmpPremiumPackageData = XmlParser.Read<PremiumPackageMetaData.Field>(commonPath + "premium_package_data", false, false);
		premiumPackageData = new List<PremiumPackageMetaData>();
		for (int i = 0; i < tmpPremiumPackageData.Count; i++)
		{
			PremiumPackageMetaData tmpPremiumData = new PremiumPackageMetaData();
			tmpPremiumData.field = tmpPremiumPackageData[i];
			premiumPackageData.Add(tmpPremiumData);
		}
    }

    /// <summary>
    /// Init runs in Awake so the catalogue is loaded as soon as the object is created. Until then
    /// the list properties are null, and the getters throw NullReferenceException.
    /// </summary>
    void Awake()
    {
        Init();
    }
}
