/*
 * Holds the settings of one content item: texts, timing, redemption and prize values, and
 * per-network sharing data. It has no logic beyond ToString, which prints the values in one
 * bracketed line. Dates such as startDate and endDate stay as unparsed strings, while counts and
 * delays are ints.
 */
namespace Elvator.Business.Domain.Response.Integration
{
	public class ContentDetails
	{
		public ContentDetails ()
		{
		}

		public string title {
			get;
			set;
		}

		public string description {
			get;
			set;
		}

		public string shortDescription {
			get;
			set;
		}

		public string contentType {
			get;
			set;
		}

		public string contentData {
			get;
			set;
		}

		/// <summary>
		/// sharable is one flag beside the per-network twSharable, fbSharable, weiboSharable and
		/// wechatSharable; nothing in this class ties them together.
		/// </summary>
		public bool sharable {
			get;
			set;
		}

		public string playBackType {
			get;
			set;
		}

		public string bundleType {
			get;
			set;
		}

		public string timeSynced {
			get;
			set;
		}

		public string actionType {
			get;
			set;
		}

		public int unlockAfterInMin {
			get;
			set;
		}

		public int gameStartOffset {
			get;
			set;
		}

		public bool redemptionRequired {
			get;
			set;
		}

		public string startDate {
			get;
			set;
		}

		public string endDate {
			get;
			set;
		}

		public string logo {
			get;
			set;
		}

		public bool registrationRequired {
			get;
			set;
		}

		public bool setCalendarReminder {
			get;
			set;
		}

		public string contentImage_1 {
			get;
			set;
		}

		public string termsAndConditions {
			get;
			set;
		}

		public string prizeCode {
			get;
			set;
		}

		public bool allowMultiple {
			get;
			set;
		}

		/// <summary>
		/// ageLimit is a string while ClientSyncDetails.Age is an int, so comparing the two needs a
		/// conversion.
		/// </summary>
		public string ageLimit {
			get;
			set;
		}

		public string genderGroup {
			get;
			set;
		}

		public string prizeAwardingGroup {
			get;
			set;
		}

		public string representationFormat {
			get;
			set;
		}

		/// <summary>
		/// inBasketExpiryTime and notificationDelay are ints with no unit fixed here; they read 0
		/// until set.
		/// </summary>
		public int inBasketExpiryTime {
			get;
			set;
		}

		public int notificationDelay {
			get;
			set;
		}

		public string notificationMessage {
			get;
			set;
		}

		public string redemptionFlowType {
			get;
			set;
		}

		public string fbDescription {
			get;
			set;
		}

		public string fbLink {
			get;
			set;
		}

		public string fbName {
			get;
			set;
		}

		public string fbImage {
			get;
			set;
		}

		public string fbCaption {
			get;
			set;
		}

		public string twMessage {
			get;
			set;
		}

		public string calendarText {
			get;
			set;
		}

		public bool twSharable {
			get;
			set;
		}

		public bool fbSharable {
			get;
			set;
		}

		public string setReminderOn {
			get;
			set;
		}

		public int contentSequenceNumber {
			get;
			set;
		}

		public string contentSet {
			get;
			set;
		}

		/// <summary>
		/// A float formatted with the current culture in ToString, so 12.5 prints as 12,5 under a
		/// culture that uses a decimal comma.
		/// </summary>
		public float luckyDipPercent {
			get;
			set;
		}

		public string contentSetId {
			get;
			set;
		}

		public int contentOrdering {
			get;
			set;
		}

		public bool addGoodiesToBag {
			get;
			set;
		}

		public string goodiesBagTitle {
			get;
			set;
		}

		public string goodiesBagIcon {
			get;
			set;
		}

		public string goodieBagImage {
			get;
			set;
		}

		public string weiboText {
			get;
			set;
		}

		public string weiboImage {
			get;
			set;
		}

		public bool weiboSharable {
			get;
			set;
		}

		public string wechatText {
			get;
			set;
		}

		public string wechatImage {
			get;
			set;
		}

		public bool wechatSharable {
			get;
			set;
		}

		public string wechatTitle {
			get;
			set;
		}

		public string wechatLink {
			get;
			set;
		}

		/// <summary>
		/// bundleType, timeSynced and gameStartOffset are the only properties this text leaves out.
		/// </summary>
		public override string ToString ()
		{
			// Indexes {0} to {53} match the 54 arguments in order; when adding a value, append a
			// new index and an argument at the same position, since an index with no argument
			// throws FormatException at run time.
			return string.Format ("[ContentDetails: title={0}, description={1}, shortDescription={2}, contentType={3}, contentData={4}, sharable={5}, playBackType={6}, actionType={7}, unlockAfterInMin={8}, redemptionRequired={9}, startDate={10}, endDate={11}, logo={12}, registrationRequired={13}, setCalendarReminder={14}, contentImage_1={15}, termsAndConditions={16}, prizeCode={17}, allowMultiple={18}, ageLimit={19}, genderGroup={20}, prizeAwardingGroup={21}, representationFormat={22}, inBasketExpiryTime={23}, notificationDelay={24}, notificationMessage={25}, redemptionFlowType={26}, fbDescription={27}, fbLink={28}, fbName={29}, fbImage={30}, fbCaption={31}, twMessage={32}, calendarText={33}, twSharable={34}, fbSharable={35}, setReminderOn={36}, contentSequenceNumber={37}, contentSet={38}, luckyDipPercent={39}, contentSetId={40}, contentOrdering={41}, addGoodiesToBag={42}, goodiesBagTitle={43}, goodiesBagIcon={44}, goodieBagImage={45}, weiboText={46}, weiboImage={47}, weiboSharable={48}, wechatText={49}, wechatImage={50}, wechatSharable={51}, wechatTitle={52}, wechatLink={53}]",
				title, description, shortDescription, contentType, contentData, sharable, playBackType, actionType, unlockAfterInMin, redemptionRequired, startDate, endDate, logo, registrationRequired, setCalendarReminder, contentImage_1, termsAndConditions, prizeCode, allowMultiple, ageLimit, genderGroup, prizeAwardingGroup, representationFormat, inBasketExpiryTime, notificationDelay, notificationMessage, redemptionFlowType, fbDescription, fbLink, fbName, fbImage, fbCaption, twMessage, calendarText, twSharable, fbSharable, setReminderOn, contentSequenceNumber, contentSet, luckyDipPercent, contentSetId, contentOrdering, addGoodiesToBag, goodiesBagTitle, goodiesBagIcon, goodieBagImage, weiboText, weiboImage, weiboSharable, wechatText, wechatImage, wechatSharable, wechatTitle, wechatLink);
		}
	}
}
