using System;
using System.Runtime.Serialization;
using MisaTro.Model;
using UnityEngine;

namespace TaldeVex.Domain.Model {
	/// <summary>
	/// An entity class representing a Content.
	/// </summary>
	[Serializable]
	public class Content: ISerializable, IEquatable<Content>, IComparable<Content> {

		public const int BINARY_SERIALIZATION_VERSION = 12;
		/// <summary>
		/// The HTML bundle asset.
		/// </summary>
		/// <value>The HTML bundle.</value>
		public MisaTro.Model.Asset HtmlBundle {
			get {
				return this.htmlBundle;
			}
			set {
				this.htmlBundle = value;
			}
		}
		public Content ()
		{
		}

		/// <summary>
		/// Constructor used for serialization.
		/// </summary>
		/// <param name="info">Info.</param>
		/// <param name="context">Context.</param>
		public Content(SerializationInfo info, StreamingContext context) {
			int binarySerializationVersion = 0;
			try{
				binarySerializationVersion = (int)info.GetValue("binarySerializationVersion", typeof(int));
			}catch{
				binarySerializationVersion = 1;
			}

			//versions added by client data version
			if(binarySerializationVersion >= 1){
				this.id = (long) info.GetValue("id", typeof(long));
				this.title = (string) info.GetValue("title", typeof(string));
				this.description = (string) info.GetValue("description", typeof(string));
				this.contentType = (ContentType) (int) info.GetValue("contentType", typeof(int));
				this.contentData = (Asset) info.GetValue("contentData", typeof(Asset));
				this.sharable = (bool) info.GetValue("sharable", typeof(bool));
				this.playBackType = (PlayBackType) (int) info.GetValue("playBackType", typeof(int));
				this.actionType = (ActionType) (int) info.GetValue("actionType", typeof(int));
				this.unlockAfterInMin = (int) info.GetValue("unlockAfterInMin", typeof(int));
				this.redemptionRequired = (bool) info.GetValue("redemptionRequired", typeof(bool));
				this.startDate = (DateTime) info.GetValue("startDate", typeof(DateTime));
				this.endDate = (DateTime) info.GetValue("endDate", typeof(DateTime));
				this.logo = (Asset) info.GetValue("logo", typeof(Asset));
				this.registrationRequired = (bool) info.GetValue("registrationRequired", typeof(bool));
				this.setCalendarReminder = (bool) info.GetValue("setCalendarReminder", typeof(bool));
				this.termsAndConditions = (string) info.GetValue("termsAndConditions", typeof(string));
				this.prizeCode = (string) info.GetValue("prizeCode", typeof(string));
				this.allowMultiple = (bool) info.GetValue("allowMultiple", typeof(bool));
				this.ageLimit = (AgeLimit) info.GetValue("ageLimit", typeof(AgeLimit));
				this.genderGroup = (GenderType) (int) info.GetValue("genderGroup", typeof(int));
				this.prizeAwardingGroup = (PrizeAwardingGroupType) (int) info.GetValue("prizeAwardingGroup", typeof(int));
				this.representationFormat = (RepresentationFormat) (int) info.GetValue("representationFormat", typeof(int));
				this.inBasketExpiryTime = (int) info.GetValue("inBasketExpiryTime", typeof(int));
				this.notificationDelay = (int) info.GetValue("notificationDelay", typeof(int));
				this.notificationMessage = (string) info.GetValue("notificationMessage", typeof(string));
				this.campaignId = (long) info.GetValue("campaignId", typeof(long));
				try{
				this.contentImage =(Asset) info.GetValue("contentImage", typeof(Asset));
				}
				catch{

				}
			}

			//versions added by client data version 2
			if(binarySerializationVersion >= 2){
				this._couponRedemptionFlow = (CouponRedemptionFlow) (int) info.GetValue("couponRedemptionFlow", typeof(int));
			}

			//versions added by client data version 3
			if(binarySerializationVersion >= 3){
				this.fbDescription = (string) info.GetValue("fbDescription", typeof(string));
				this.fbLink = (string) info.GetValue("fbLink", typeof(string));
				this.fbName = (string) info.GetValue("fbName", typeof(string));
				this.fbImage = (string) info.GetValue("fbImage", typeof(string));
				this.fbCaption = (string) info.GetValue("fbCaption", typeof(string));
				this.twMessage = (string) info.GetValue("twMessage", typeof(string));
				this.calendarText = (string) info.GetValue("calendarText", typeof(string));
				this.twSharable = (bool) info.GetValue("twSharable", typeof(bool));
				this.fbSharable = (bool) info.GetValue("fbSharable", typeof(bool));
				this.calendarReminderTime = (DateTime?) info.GetValue("calendarReminderTime", typeof(DateTime?));
			}

			//versions added by client data version 4
			if(binarySerializationVersion >= 4){
				this.contentSequenceNumber =(int) info.GetValue("contentSequenceNumber", typeof(int));
			}

			//versions added by client data version 6
			if(binarySerializationVersion >= 6){
				this.addGoodiesToBag = (bool) info.GetValue("addGoodiesToBag", typeof(bool));
				this.goodiesBagTitle = (string) info.GetValue("goodiesBagTitle", typeof(string));
				this.goodiesBagIcon =(Asset) info.GetValue("goodiesBagIcon", typeof(Asset));
				this.contentSet =(string) info.GetValue("contentSet", typeof(string));
				this.contentSetId =(string) info.GetValue("contentSetId", typeof(string));
				this.luckyDipPercent =(float) info.GetValue("luckyDipPercent", typeof(float));
				this.contentImage =(Asset) info.GetValue("contentImage_1", typeof(Asset));
			}

			//versions added by client data version 7
			if(binarySerializationVersion >= 7){
				this.contentOrdering =(int) info.GetValue("contentOrdering", typeof(int));
			}

			//versions added by client data version 8
			if(binarySerializationVersion >= 8){
				this.goodieBagImage =(Asset) info.GetValue("goodieBagImage", typeof(Asset));
			}

			if(binarySerializationVersion >= 9){
				this.locationSpecific =(bool) info.GetValue("locationSpecific", typeof(bool));
			}

			if(binarySerializationVersion >= 10){
				this.shortDescription =(string) info.GetValue("shortDescription", typeof(string));
			}

			if(binarySerializationVersion >= 11){
				this.weiboText =(string) info.GetValue("weiboText", typeof(string));
				this.weiboImage =(string) info.GetValue("weiboImage", typeof(string));
				this.weiboSharable =(bool) info.GetValue("weiboSharable", typeof(bool));

				this.wechatText =(string) info.GetValue("wechatText", typeof(string));
				this.wechatImage =(string) info.GetValue("wechatImage", typeof(string));
				this.wechatSharable =(bool) info.GetValue("wechatSharable", typeof(bool));
				this.wechatTitle =(string) info.GetValue("wechatTitle", typeof(string));
				this.wechatLink =(string) info.GetValue("wechatLink", typeof(string));
			}
			//html bundle url , gameplay offset , bundle type , time synced
			if(binarySerializationVersion >= Content.BINARY_SERIALIZATION_VERSION){ 
				try{
					this.htmlBundle =(Asset) info.GetValue("htmlBundle", typeof(Asset));
				}catch{Debug.Log("htmlBundle serialization TODO");
				}

				try{
				this.gameStartOffset = (int)info.GetValue("gameStartOffset",typeof(int));
				}catch{
					this.gameStartOffset = 5000;
					Debug.Log("getStartOffset serialization TODO");
				}

				try{
					this.bundleType =(BundleType) info.GetValue("bundleType", typeof(int));
				}catch{this.bundleType=BundleType.LINK;Debug.Log("bundleType serialization TODO");
				}

				try{
					this.timeSynced =(TimeSynced) info.GetValue("timeSynced", typeof(int));
				}catch{this.timeSynced=TimeSynced.FALSE;Debug.Log("timeSynced serialization TODO");
				}
			}
		}

		/// <summary>
		/// Gets or sets the Id of the Content.
		/// </summary>
		/// <value>The Id.</value>
		public long Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}

		/// <summary>
		/// Gets or sets the title of the Content.
		/// </summary>
		/// <value>The title.</value>
		public string Title {
			get {
				return this.title;
			}
			set {
				this.title = value;
			}
		}

		/// <summary>
		/// Gets or sets the description of the Content.
		/// </summary>
		/// <value>The description.</value>
		public string Description {
			get {
				return this.description;
			}
			set {
				this.description = value;
			}
		}

		/// <summary>
		/// Gets or sets the short description of the Content.
		/// </summary>
		/// <value>The short description.</value>
		public string ShortDescription {
			get {
				return this.shortDescription;
			}
			set {
				this.shortDescription = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the Content.
		/// </summary>
		/// <value>The type of the content.</value>
		public ContentType ContentType {
			get {
				return this.contentType;
			}
			set {
				this.contentType = value;
			}
		}

		/// <summary>
		/// Gets or sets the content data asset of the Content.
		/// </summary>
		/// <value>The content data asset.</value>
		public Asset ContentData {
			get {
				return this.contentData;
			}
			set {
				this.contentData = value;
			}
		}

		/// <summary>
		/// Gets or sets whether sharable.
		/// </summary>
		/// <value><c>true</c> if sharable; otherwise, <c>false</c>.</value>
		public bool Sharable {
			get {
				return this.sharable;
			}
			set {
				this.sharable = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the play back.
		/// </summary>
		/// <value>The type of the play back.</value>
		public PlayBackType PlayBackType {
			get {
				return this.playBackType;
			}
			set {
				this.playBackType = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the bundle.
		/// </summary>
		/// <value>The type of the bundle.</value>
		public BundleType BundleType {
			get {
				return this.bundleType;
			}
			set {
				this.bundleType = value;
			}
		}

		/// <summary>
		/// Gets or sets the time synced.
		/// </summary>
		/// <value>The time synced.</value>
		public TimeSynced TimeSynced {
			get {
				return this.timeSynced;
			}
			set {
				this.timeSynced = value;
			}
		}

		/// <summary>
		/// Gets or sets the action type of the Content.
		/// </summary>
		/// <value>The type of the action.</value>
		public ActionType ActionType {
			get {
				return this.actionType;
			}
			set {
				this.actionType = value;
			}
		}

		/// <summary>
		/// Gets or sets the time after which the content is unlocked. Value is in minutes  
		/// </summary>
		/// <value>The unlock after in minute.</value>
		public int UnlockAfterInMin {
			get {
				return this.unlockAfterInMin;
			}
			set {
				this.unlockAfterInMin = value;
			}
		}

		/// <summary>
		/// Gets or sets the game start offset. In game content, it is amount of time to wait before firing the first question.
		/// In ms
		/// </summary>
		/// <value>The game start offset in ms.</value>
		public int GameStartOffset {
			get {
				return this.gameStartOffset;
			}
			set {
				this.gameStartOffset = value;
			}
		}

		PlayBackType playBackType = PlayBackType.STREAMED;
		int gameStartOffset = 5000;
		BundleType bundleType = BundleType.ZIP;
		TimeSynced timeSynced = TimeSynced.TRUE;

		/// <summary>
		/// Gets or sets whether redemption is required for the user on receipt of the Content.
		/// </summary>
		/// <value><c>true</c> if redemption required; otherwise, <c>false</c>.</value>
		public bool RedemptionRequired {
			get {
				return this.redemptionRequired;
			}
			set {
				this.redemptionRequired = value;
			}
		}

		/// <summary>
		/// Gets or sets the start Date of the Content. The Content will be visible only after the start date.
		/// </summary>
		/// <value>The start date.</value>
		public DateTime StartDate {
			get {
				return this.startDate;
			}
			set {
				this.startDate = value;
			}
		}

		/// <summary>
		/// Gets or sets the end Date of the Content. The Content will not be visible after the end date.
		/// </summary>
		/// <value>The end date.</value>
		public DateTime EndDate {
			get {
				return this.endDate;
			}
			set {
				this.endDate = value;
			}
		}

		/// <summary>
		/// Gets or sets the logo Asset of the Content.
		/// </summary>
		/// <value>The logo.</value>
		public Asset Logo {
			get {
				return this.logo;
			}
			set {
				this.logo = value;
			}
		}

		/// <summary>
		/// Gets or sets whether registration is required for the User to be able to access/redeem the Content.
		/// </summary>
		/// <value><c>true</c> if registration required; otherwise, <c>false</c>.</value>
		public bool RegistrationRequired {
			get {
				return this.registrationRequired;
			}
			set {
				this.registrationRequired = value;
			}
		}

		private bool setCalendarReminder;

		/// <summary>
		/// Gets or sets whether calendar reminder is set for this Content.
		/// </summary>
		/// <value><c>true</c> if set calendar reminder; otherwise, <c>false</c>.</value>
		public bool SetCalendarReminder {
			get {
				return this.setCalendarReminder;
			}
			set {
				this.setCalendarReminder = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the content image with can be shown along the description
		/// </summary>
		/// <value>the content image asset.</value>
		public Asset ContentImage {
			get {
				return this.contentImage;
			}
			set {
				this.contentImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the terms and conditions.
		/// </summary>
		/// <value>The terms and conditions.</value>
		public string TermsAndConditions {
			get {
				return this.termsAndConditions;
			}
			set {
				this.termsAndConditions = value;
			}
		}

		/// <summary>
		/// Gets or sets the prize code.
		/// </summary>
		/// <value>The prize code.</value>
		public string PrizeCode {
			get {
				return this.prizeCode;
			}
			set {
				this.prizeCode = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether game play is allowed for multiple attempts.
		/// Note that the winning award does not support multiple.
		/// If multiple is not supported, the user needs to wait till next loading of the game to play again
		/// </summary>
		/// <value><c>true</c> if allow multiple; otherwise, <c>false</c>.</value>
		public bool AllowMultiple {
			get {
				return this.allowMultiple;
			}
			set {
				this.allowMultiple = value;
			}
		}

		/// <summary>
		/// Gets or sets the age limit for the users,
		/// </summary>
		/// <value>The age limit.</value>
		public AgeLimit AgeLimit {
			get {
				return this.ageLimit;
			}
			set {
				this.ageLimit = value;
			}
		}

		private GenderType genderGroup = GenderType.ALL;

		/// <summary>
		/// Gets or sets the gender group.
		/// </summary>
		/// <value>The gender group.</value>
		public GenderType GenderGroup {
			get {
				return this.genderGroup;
			}
			set {
				this.genderGroup = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the prize awarding group.
		/// </summary>
		/// <value>The type of the prize awarding group.</value>
		public PrizeAwardingGroupType PrizeAwardingGroup {
			get {
				return this.prizeAwardingGroup;
			}
			set {
				this.prizeAwardingGroup = value;
			}
		}

		RepresentationFormat representationFormat = RepresentationFormat.CODE_128;

		/// <summary>
		/// Gets or sets the representation format.
		/// </summary>
		/// <value>The representation format.</value>
		public RepresentationFormat RepresentationFormat {
			get {
				return this.representationFormat;
			}
			set {
				this.representationFormat = value;
			}
		}

		/// <summary>
		/// Gets or sets the in basket expiry time.
		/// </summary>
		/// <value>The in basket expiry time.</value>
		public int InBasketExpiryTime {
			get {
				return this.inBasketExpiryTime;
			}
			set {
				this.inBasketExpiryTime = value;
			}
		}

		/// <summary>
		/// Gets or sets the campaign identifier.
		/// </summary>
		/// <value>The campaign identifier.</value>
		public long CampaignId {
			get {
				return this.campaignId;
			}
			set {
				this.campaignId = value;
			}
		}

		/// <summary>
		/// Gets or sets the notification delay.
		/// </summary>
		/// <value>The notification delay.</value>
		public int NotificationDelay {
			get {
				return this.notificationDelay;
			}
			set {
				this.notificationDelay = value;
			}
		}

		/// <summary>
		/// Gets or sets the notification message which is pushed when after the unlock time
		/// </summary>
		/// <value>The notification message.</value>
		public string NotificationMessage {
			get {
				return this.notificationMessage;
			}
			set {
				this.notificationMessage = value;
			}
		}

		/// <summary>
		/// Gets or sets the coupon redemption flow.
		/// </summary>
		/// <value>The coupon redemption flow.</value>
		public CouponRedemptionFlow CouponRedemptionFlow {
			get {
				return this._couponRedemptionFlow;
			}
			set {
				this._couponRedemptionFlow = value;
			}
		}

		/// <summary>
		/// Gets or sets the fb description.
		/// </summary>
		/// <value>The fb description.</value>
		public string FbDescription {
			get {
				return this.fbDescription;
			}
			set {
				this.fbDescription = value;
			}
		}

		/// <summary>
		/// Gets or sets the fb link.
		/// </summary>
		/// <value>The fb link.</value>
		public string FbLink {
			get {
				return this.fbLink;
			}
			set {
				this.fbLink = value;
			}
		}

		/// <summary>
		/// Gets or sets the fb name.
		/// </summary>
		/// <value>The fb name.</value>
		public string FbName {
			get {
				return this.fbName;
			}
			set {
				this.fbName = value;
			}
		}

		/// <summary>
		/// Gets or sets the fb image.
		/// </summary>
		/// <value>The fb image.</value>
		public string FbImage {
			get {
				return this.fbImage;
			}
			set {
				this.fbImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the fb caption.
		/// </summary>
		/// <value>The fb caption.</value>
		public string FbCaption {
			get {
				return this.fbCaption;
			}
			set {
				this.fbCaption = value;
			}
		}

		/// <summary>
		/// Gets or sets the tw message.
		/// </summary>
		/// <value>The tw message.</value>
		public string TwMessage {
			get {
				return this.twMessage;
			}
			set {
				this.twMessage = value;
			}
		}

		/// <summary>
		/// Gets or sets the calendar text.
		/// </summary>
		/// <value>The calendar text.</value>
		public string CalendarText {
			get {
				return this.calendarText;
			}
			set {
				this.calendarText = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TaldeVex.Domain.Model.Content"/> tw sharable.
		/// </summary>
		/// <value><c>true</c> if tw sharable; otherwise, <c>false</c>.</value>
		public bool TwSharable {
			get {
				return this.twSharable;
			}
			set {
				this.twSharable = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TaldeVex.Domain.Model.Content"/> fb sharable.
		/// </summary>
		/// <value><c>true</c> if fb sharable; otherwise, <c>false</c>.</value>
		public bool FbSharable {
			get {
				return this.fbSharable;
			}
			set {
				this.fbSharable = value;
			}
		}

		/// <summary>
		/// Gets or sets the calendar reminder time.
		/// </summary>
		/// <value>The calendar reminder time.</value>
		public DateTime? CalendarReminderTime {
			get {
				return this.calendarReminderTime;
			}
			set {
				this.calendarReminderTime = value;
			}
		}

		// Sequence of the content shown in the campaign. This is used by the application to show content sorted by this sequence.

		/// <summary>
		/// Gets or sets the content sequence number.
		/// </summary>
		/// <value>The content sequence number.</value>
		public int ContentSequenceNumber {
			get {
				return this.contentSequenceNumber;
			}
			set {
				this.contentSequenceNumber = value;
			}
		}

		/// <summary>
		/// Id of the content set. A content set comprises a set of content ids shown sequentially.
		/// </summary>
		/// <value>The content set.</value>
		public string ContentSet {
			get {
				return this.contentSet;
			}
			set {
				this.contentSet = value;
			}
		}

		/// <summary>It is series id when login has been required</summary> 
		public string ContentSetId {
			get {
				return this.contentSetId;
			}
			set {
				this.contentSetId = value;
			}
		}

		/// <summary>
		/// This is the percent bar addition on valid entry for a user
		/// </summary>
		/// <value>The lucky dip percent.</value>
		public float LuckyDipPercent {
			get {
				return this.luckyDipPercent;
			}
			set {
				this.luckyDipPercent = value;
			}
		}

		/// <summary>
		/// Gets or sets the content ordering which is used by the app for sorting purposes during retrieval.
		/// </summary>
		/// <value>The content ordering.</value>
		public int ContentOrdering {
			get {
				return this.contentOrdering;
			}
			set {
				this.contentOrdering = value;
			}
		}

		/// <summary>
		/// Gets or sets whether should add the content to the goody bag.
		/// </summary>
		/// <value><c>true</c> if the content is added to the goody bag; otherwise, <c>false</c>.</value>
		public bool AddGoodiesToBag {
			get {
				return this.addGoodiesToBag;
			}
			set {
				this.addGoodiesToBag = value;
			}
		}

		/// <summary>
		/// Gets or sets the goodies bag title.
		/// </summary>
		/// <value>The goodies bag title.</value>
		public string GoodiesBagTitle {
			get {
				return this.goodiesBagTitle;
			}
			set {
				this.goodiesBagTitle = value;
			}
		}

		/// <summary>
		/// Gets or sets the goodies bag icon.
		/// </summary>
		/// <value>The goodies bag icon.</value>
		public Asset GoodiesBagIcon {
			get {
				return this.goodiesBagIcon;
			}
			set {
				this.goodiesBagIcon = value;
			}
		}

		/// <summary>
		/// Gets or sets the goodie bag image.
		/// </summary>
		/// <value>The goodie bag image.</value>
		public Asset GoodieBagImage {
			get {
				return this.goodieBagImage;
			}
			set {
				this.goodieBagImage = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TaldeVex.Domain.Model.Content"/> location specific.
		/// </summary>
		/// <value><c>true</c> if location specific; otherwise, <c>false</c>.</value>
		public bool LocationSpecific {
			get {
				return this.locationSpecific;
			}
			set {
				this.locationSpecific = value;
			}
		}

		[NonSerialized]
		private BasketItem basketItem;

		/// <summary>
		/// Gets or sets the basket item.
		/// </summary>
		/// <value>The basket item.</value>
		public BasketItem BasketItem {
			get {
				return this.basketItem;
			}
			set {
				this.basketItem = value;
			}
		}

		/// <summary>
		/// Gets or sets the basket item client identifier.
		/// </summary>
		/// <value>The basket item client identifier.</value>
		public string basketItemClientId {
			get {
				if(this.basketItem != null && this.basketItem.BasketItemId != null){
					return this.basketItem.BasketItemId.ClientId;
				}
				return null;
			}
			set {
				// no requirement to actually set this.
			}
		}

		/// <summary>
		/// Gets or sets the weibo text.
		/// </summary>
		/// <value>The weibo text.</value>
		public string WeiboText {
			get { return this.weiboText; }
			set { this.weiboText = value; }
		}

		/// <summary>
		/// Gets or sets the weibo image.
		/// </summary>
		/// <value>The weibo image.</value>
		public string WeiboImage {
			get { return this.weiboImage; }
			set { this.weiboImage = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TaldeVex.Domain.Model.Content"/> weibo sharable.
		/// </summary>
		/// <value><c>true</c> if weibo sharable; otherwise, <c>false</c>.</value>
		public bool WeiboSharable {
			get { return this.weiboSharable; }
			set { this.weiboSharable = value; }
		}

		/// <summary>
		/// Gets or sets the wechat text.
		/// </summary>
		/// <value>The wechat text.</value>
		public string WechatText {
			get { return this.wechatText; }
			set { this.wechatText = value; }
		}

		/// <summary>
		/// Gets or sets the wechat image.
		/// </summary>
		/// <value>The wechat image.</value>
		public string WechatImage {
			get { return this.wechatImage; }
			set { this.wechatImage = value; }
		}

		/// <summary>
		/// Gets or sets the wechat link.
		/// </summary>
		/// <value>The wechat link.</value>
		public string WechatLink {
			get { return this.wechatLink; }
			set { this.wechatLink = value; }
		}

		/// <summary>
		/// Gets or sets the wechat title.
		/// </summary>
		/// <value>The wechat title.</value>
		public string WechatTitle {
			get { return this.wechatTitle; }
			set { this.wechatTitle = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TaldeVex.Domain.Model.Content"/> wechat sharable.
		/// </summary>
		/// <value><c>true</c> if wechat sharable; otherwise, <c>false</c>.</value>
		public bool WechatSharable {
			get { return this.wechatSharable; }
			set { this.wechatSharable = value; }
		}

		private long id;
		private string title;
		private string description;
		private ContentType contentType;
		private Asset contentData;
		private bool sharable;
		
		private ActionType actionType;
		private int unlockAfterInMin;
		
		private bool redemptionRequired;
		private DateTime startDate;
		private DateTime endDate;
		private Asset logo; 
		
		private bool registrationRequired;
		private Asset contentImage; 
		
		private string termsAndConditions;
		private string prizeCode;
		
		private bool allowMultiple;
		private AgeLimit ageLimit;
		private PrizeAwardingGroupType prizeAwardingGroup;
		
		
		private int inBasketExpiryTime;
		private int notificationDelay = 0;
		private long campaignId;
		
		private string notificationMessage;

		private MisaTro.Model.Asset htmlBundle;
		
		// added by client data version 2
		[OptionalField(VersionAdded=2)]
		private CouponRedemptionFlow _couponRedemptionFlow;
		
		// added by client data version 3
		[OptionalField(VersionAdded=3)]
		private string fbDescription;
		[OptionalField(VersionAdded=3)]
		private string fbLink;
		[OptionalField(VersionAdded=3)]
		private string fbName;
		[OptionalField(VersionAdded=3)]
		private string fbImage;
		[OptionalField(VersionAdded=3)]
		private string fbCaption;
		[OptionalField(VersionAdded=3)]
		private string twMessage;
		[OptionalField(VersionAdded=3)]
		private string calendarText;
		[OptionalField(VersionAdded=3)]
		private bool twSharable;
		[OptionalField(VersionAdded=3)]
		private bool fbSharable;
		[OptionalField(VersionAdded=3)]
		private DateTime? calendarReminderTime;
		// added by client data version 4
		[OptionalField(VersionAdded=4)]
		private int contentSequenceNumber;
		
		// added by client data version 6
		[OptionalField(VersionAdded=6)]
		private bool addGoodiesToBag;
		[OptionalField(VersionAdded=6)]
		private string goodiesBagTitle;
		[OptionalField(VersionAdded=6)]
		private Asset goodiesBagIcon;
		[OptionalField(VersionAdded=6)]
		private string contentSet;
		[OptionalField(VersionAdded=6)]
		private string contentSetId;
		[OptionalField(VersionAdded=6)]
		private float luckyDipPercent;
		
		// added by client data version 7
		[OptionalField(VersionAdded=7)]
		private int contentOrdering;

		//added by client data versino 8
		[OptionalField(VersionAdded=8)]
		private Asset goodieBagImage;

		[OptionalField(VersionAdded=9)]
		private bool locationSpecific;

		//added in client data version 10
		[OptionalField(VersionAdded=10)]
		private string shortDescription;
		
		[OptionalField(VersionAdded=11)]
		private string weiboText;
		[OptionalField(VersionAdded=11)]
		private string weiboImage;
		[OptionalField(VersionAdded=11)]
		private bool weiboSharable;
		[OptionalField(VersionAdded=11)]
		private string wechatText;
		[OptionalField(VersionAdded=11)]
		private string wechatImage;
		[OptionalField(VersionAdded=11)]
		private string wechatLink;
		[OptionalField(VersionAdded=11)]
		private string wechatTitle;
		[OptionalField(VersionAdded=11)]
		private bool wechatSharable;

		#region ISerializable implementation
		public virtual void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("binarySerializationVersion", Content.BINARY_SERIALIZATION_VERSION);

			info.AddValue("id", this.id);
			info.AddValue("title", this.title);
			info.AddValue("description", this.description);
			info.AddValue("shortDescription", this.shortDescription);
			info.AddValue("contentType", (int) this.contentType);
			info.AddValue("contentData", this.contentData);
			info.AddValue("sharable", this.sharable);
			info.AddValue("playBackType", (int) this.playBackType);
			info.AddValue("actionType", (int) this.actionType);
			info.AddValue("unlockAfterInMin", this.unlockAfterInMin);
			info.AddValue("gameStartOffset", this.gameStartOffset);
			
			info.AddValue("redemptionRequired", this.redemptionRequired);
			info.AddValue("startDate", this.startDate);
			info.AddValue("endDate", this.endDate);
			info.AddValue("logo", this.logo);
			
			info.AddValue("registrationRequired", this.registrationRequired);
			info.AddValue("setCalendarReminder", this.setCalendarReminder);
			info.AddValue("contentImage_1", this.contentImage);
			
			info.AddValue("termsAndConditions", this.termsAndConditions);
			info.AddValue("prizeCode", this.prizeCode);
			
			info.AddValue("allowMultiple", this.allowMultiple);
			info.AddValue("ageLimit", this.ageLimit);
			info.AddValue("genderGroup", (int) this.genderGroup);
			info.AddValue("prizeAwardingGroup", (int) this.prizeAwardingGroup);
			info.AddValue("representationFormat", (int) this.representationFormat);
			
			
			info.AddValue("inBasketExpiryTime", this.inBasketExpiryTime);
			info.AddValue("notificationDelay", this.notificationDelay);
			info.AddValue("notificationMessage", this.notificationMessage);
			info.AddValue("campaignId", this.campaignId);
			
			info.AddValue("couponRedemptionFlow", (int) this._couponRedemptionFlow);
			
			info.AddValue("fbDescription", this.fbDescription);
			info.AddValue("fbLink", this.fbLink);
			info.AddValue("fbName", this.fbName);
			info.AddValue("fbImage", this.fbImage);
			info.AddValue("fbCaption", this.fbCaption);
			info.AddValue("twMessage", this.twMessage);
			info.AddValue("calendarText", this.calendarText);
			info.AddValue("twSharable", this.twSharable);
			info.AddValue("fbSharable", this.fbSharable);
			info.AddValue("calendarReminderTime", this.calendarReminderTime);
			
			info.AddValue("contentSequenceNumber", this.contentSequenceNumber);
			info.AddValue("addGoodiesToBag", this.addGoodiesToBag);
			info.AddValue("goodiesBagTitle", this.goodiesBagTitle);
			info.AddValue("goodiesBagIcon", this.goodiesBagIcon);
			info.AddValue("goodieBagImage", this.goodieBagImage);			
			info.AddValue("contentSet", this.contentSet);
			info.AddValue("contentSetId", this.contentSetId);
			info.AddValue("luckyDipPercent", this.luckyDipPercent);
			info.AddValue("contentOrdering", this.contentOrdering);
			info.AddValue("locationSpecific", this.locationSpecific);

			info.AddValue("weiboText", this.weiboText);
			info.AddValue("weiboImage", this.weiboImage);
			info.AddValue("weiboSharable", this.weiboSharable);

			info.AddValue("wechatText", this.wechatText);
			info.AddValue("wechatImage", this.wechatImage);
			info.AddValue("wechatSharable", this.wechatSharable);
			info.AddValue("wechatTitle", this.wechatTitle);
			info.AddValue("wechatLink", this.wechatLink);


			info.AddValue("htmlBundle", this.htmlBundle);

			info.AddValue("bundleType", (int) this.bundleType);
			info.AddValue("timeSynced", (int) this.timeSynced);

		}
		#endregion
		
		
		#region Object Methods
		public override bool Equals(object obj) {
			
			if (obj == null)
				return false;
			
			Content other = obj as Content;
			if (other == null) {
				return false;
			} else {
				return this.Equals(other as Content);
			}
		}
		
		public override int GetHashCode ()
		{
			return this.id.GetHashCode();
		}
		#endregion
		
		public bool Equals(Content other) {
			
			if (other == null)
				return false;
			
			return this.Id.Equals(other.Id);
		}
		
		public int CompareTo(Content compareContent) {
			
			// A null value means that this object is greater.
			if (compareContent == null)
				return 1;
			
			int comp = this.ContentOrdering.CompareTo(compareContent.ContentOrdering);
			if(comp != 0){
				return comp;
			}
			
			return this.ContentSequenceNumber.CompareTo(compareContent.ContentSequenceNumber);
		}

		#region Overrides of Object
		
		/// <summary>
		/// Returns a <see cref="System.String" /> that represents the current <see cref="T:System.Object" />.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
		/// </returns>
		public override string ToString()
		{
			return
				string.Format(
					"[Content: id={0}, title={1}, description={2}, contentType={3}, contentData={4}, sharable={5}, playBackType={6}, actionType={7}, unlockAfterInMin={8}, gameStartOffset={9}, " +
					"redemptionRequired={10}, startDate={11}, endDate={12}, logo={13}, registrationRequired={14}, setCalendarReminder={15}, contentImage={16}, termsAndConditions={17}, prizeCode={18}, allowMultiple={19}, ageLimit={20}, genderGroup={21}, prizeAwardingGroup={22}, " +
					"representationFormat={23}, inBasketExpiryTime={24}, notificationDelay={25}, campaignId={26}, notificationMessage={27}, _couponRedemptionFlow={28}, fbDescription={29}, fbLink={30}, fbName={31}, fbImage={32}, fbCaption={33}, twMessage={34}, calendarText={35}, twSharable={36}, fbSharable={37}, calendarReminderTime={38}, " +
					"contentSequenceNumber={39}, addGoodiesToBag={40}, goodiesBagTitle={41}, goodiesBagIcon={42}, contentSet={43}, contentSetId={44}, luckyDipPercent={45}, contentOrdering={46}, goodieBagImage={47}, locationSpecific={48}, Id={49}, Title={50}, Description={51}, ContentType={52}, ContentData={53}, Sharable={54}, PlayBackType={55}, ActionType={56}, UnlockAfterInMin={57}, gameStartOffset={58}," +
					"RedemptionRequired={59}, StartDate={60}, EndDate={61}, Logo={62}, RegistrationRequired={63}, SetCalendarReminder={64}, ContentImage={65}, TermsAndConditions={66}, PrizeCode={67}, AllowMultiple={68}, AgeLimit={69}, GenderGroup={70}, PrizeAwardingGroup={71}, " +
					"RepresentationFormat={72}, InBasketExpiryTime={73}, CampaignId={74}, NotificationDelay={75}, NotificationMessage={76}, CouponRedemptionFlow={77}, FbDescription={78}, FbLink={79}, FbName={80}, FbImage={81}, FbCaption={82}, TwMessage={83}, CalendarText={84}, TwSharable={85}, FbSharable={86}, CalendarReminderTime={87}, " +
					"ContentSequenceNumber={88}, ContentSet={89}, ContentSetId={90}, LuckyDipPercent={91}, ContentOrdering={92}, AddGoodiesToBag={93}, GoodiesBagTitle={94}, GoodiesBagIcon={95}, GoodieBagImage={96}, LocationSpecific={97}, shortDescription={98}, weiboText={99}, weiboImage={100}, weiboSharable={101}, wechatText={102}, wechatImage={103}, wechatSharable={104}, wechatLink={105}, wechatTitle={106}]", 
					this.id, this.title, this.description, this.contentType, this.contentData, this.sharable, this.playBackType, this.actionType, this.unlockAfterInMin, this.gameStartOffset,
					this.redemptionRequired, this.startDate, this.endDate, this.logo, this.registrationRequired, this.setCalendarReminder, this.contentImage, this.termsAndConditions, this.prizeCode, this.allowMultiple, this.ageLimit, this.genderGroup, this.prizeAwardingGroup,
					this.representationFormat, this.inBasketExpiryTime, this.notificationDelay, this.campaignId, this.notificationMessage, this._couponRedemptionFlow, this.fbDescription, this.fbLink, this.fbName, this.fbImage, this.fbCaption, this.twMessage, this.calendarText, this.twSharable, this.fbSharable, this.calendarReminderTime,
					this.contentSequenceNumber, this.addGoodiesToBag, this.goodiesBagTitle, this.goodiesBagIcon,  this.contentSet, this.contentSetId, this.luckyDipPercent, this.contentOrdering, this.goodieBagImage, this.locationSpecific, this.Id, this.Title, this.Description, this.ContentType, this.ContentData, this.Sharable,
					this.PlayBackType, this.ActionType, this.UnlockAfterInMin,this.GameStartOffset, this.RedemptionRequired, this.StartDate, this.EndDate, this.Logo, this.RegistrationRequired, this.SetCalendarReminder, this.ContentImage, this.TermsAndConditions, this.PrizeCode, this.AllowMultiple, this.AgeLimit, this.GenderGroup, this.PrizeAwardingGroup,
					this.RepresentationFormat, this.InBasketExpiryTime, this.CampaignId, this.NotificationDelay, this.NotificationMessage, this.CouponRedemptionFlow, this.FbDescription, this.FbLink, this.FbName, this.FbImage, this.FbCaption, this.TwMessage, this.CalendarText, this.TwSharable, this.FbSharable, this.CalendarReminderTime,
					this.ContentSequenceNumber,  this.ContentSet, this.ContentSetId, this.LuckyDipPercent, this.ContentOrdering, this.AddGoodiesToBag, this.GoodiesBagTitle, this.GoodiesBagIcon,  this.GoodieBagImage, this.LocationSpecific, this.shortDescription, this.weiboText, this.weiboImage, this.weiboSharable, this.wechatText, this.wechatImage, this.wechatSharable, this.wechatLink, this.wechatTitle);
		}
		#endregion


	}
}
