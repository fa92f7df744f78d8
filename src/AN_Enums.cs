/// <summary>
/// Declares the value sets used by the Android, Facebook, ads, Google Play games, billing and
/// Instagram types; it holds only enumerations, no logic. Where a member has an explicit number,
/// that number decides its integer value rather than its position, and the members after it count
/// up by one from it.
/// </summary>
public enum AN_CameraCaptureType  {
	Thumbnail,
	FullSizePhoto
}
public enum AN_InAppType {
	Consumable,
	NonConsumable,
	Subscription
}
/// <summary>
/// RESULT_LICENSED comes first with value 0, so default(AN_LicenseRequestResult) is
/// RESULT_LICENSED.
/// </summary>
public enum AN_LicenseRequestResult {
	RESULT_LICENSED,
	RESULT_RETRY,
	RESULT_NOT_LICENSED,
	ERROR_CHECK_IN_PROGRESS,
	ERROR_INVALID_PACKAGE_NAME,
	ERROR_INVALID_PUBLIC_KEY,
	ERROR_MISSING_PERMISSION,
	ERROR_NON_MATCHING_UID,
	ERROR_NOT_MARKET_MANAGED,
	ERROR_UNKNOWN
}
/// <summary>
/// PERMISSION_GRANTED is 0 and PERMISSION_DENIED is -1, so a default value reads as granted.
/// </summary>
public enum AN_PermissionState  {
	PERMISSION_GRANTED,
	PERMISSION_DENIED = -1
}
public enum AN_PlusBtnSize {
	SIZE_SMALL,
	SIZE_MEDIUM,
	SIZE_TALL,
	SIZE_STANDARD
}
public enum AN_PlusBtnAnnotation {
	ANNOTATION_NONE,
	ANNOTATION_BUBBLE,
	ANNOTATION_INLINE
}
/// <summary>
/// RESULT_OK is -1, RESULT_CANCELED 0 and RESULT_FIRST_USER 1, the same numbers as Android's
/// Activity result constants.
/// </summary>
public enum AdroidActivityResultCodes  {
	RESULT_OK = -1,
	RESULT_CANCELED,
	RESULT_FIRST_USER
}
public enum AndroidCameraImageFormat {
	JPG,
	PNG
}
public enum AndroidDialogResult  {
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
public enum AN_PushNotificationService  {
	Google,
	OneSignal,
	Parse
}
/// <summary>
/// Yes is 0 and No is 1, the reverse of the usual bool-to-int mapping, so (int)AN_Bool.No is 1.
/// </summary>
public enum AN_Bool : int {
	Yes = 0,
	No = 1
}
public enum AN_SoomlaSocialProvider {
	FACEBOOK = 1,
	TWITTER = 2,
	GOOGLE = 3,
	INSTAGRAM = 4
}
public enum AN_SoomlaEventType {
	SOOMLA_EVENT_STARTED = 1,
	SOOMLA_EVENT_FINISHED = 2,
	SOOMLA_EVENT_CNACELED = 3,
	SOOMLA_EVENT_FAILED = 4
}
public enum FB_AppRequestState {
	Pending,
	Deleted
}
/// <summary>
/// Male is 1 and Female 2; the value 0 has no member name.
/// </summary>
public enum FB_Gender  {
	Male = 1,
	Female
}
public enum FB_HttpMethod
{
	GET,
	POST,
	DELETE
}
public enum FB_PermissionStatus {
	Granted,
	Declined
}
/// <summary>
/// The member names are lower case, so ToString() gives lower-case text such as "square".
/// </summary>
public enum FB_ProfileImageSize
{
	large,
	normal,
	small,
	square
}
public enum FB_RequestActionType
{
	Send,
	AskFor,
	Turn,
	Undefined
}
/// <summary>
/// Values run from 1 to 5; default(GADBannerSize) is 0, which names no member.
/// </summary>
public enum GADBannerSize
{
	BANNER = 1,
	SMART_BANNER = 2,
	FULL_BANNER = 3,
	LEADERBOARD = 4,
	MEDIUM_RECTANGLE = 5
}
public enum GADInAppResolution {
	RESOLUTION_SUCCESS,
	RESOLUTION_FAILURE,
	RESOLUTION_INVALID_PRODUCT,
	RESOLUTION_CANCELLED
}
public enum GPAchievementState {
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN
}
public enum GPAchievementType  {
	TYPE_STANDARD,
	TYPE_INCREMENTAL
}
/// <summary>
/// The members are declared in reverse order, but the explicit values give TODAY 0, WEEK 1 and
/// ALL_TIME 2.
/// </summary>
public enum GPBoardTimeSpan {
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}
public enum GPCollectionType {
	GLOBAL,
	FRIENDS
}
public enum GPConnectionState {
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}
public enum GPLogLevel {
	VERBOSE,
	INFO,
	WARNING,
	ERROR
}
public enum GPGameRequestType {
	TYPE_GIFT = 1,
	TYPE_WISH
}
/// <summary>
/// Members after an explicit value count up from it: STATUS_DEVELOPER_ERROR is 7, then come 14 and
/// 15, then 2000 up to STATUS_STATE_KEY_LIMIT_EXCEEDED at 2003.
/// </summary>
public enum GP_AppStateStatusCodes  {
	STATUS_OK,
	STATUS_INTERNAL_ERROR,
	STATUS_CLIENT_RECONNECT_REQUIRED,
	STATUS_NETWORK_ERROR_STALE_DATA,
	STATUS_NETWORK_ERROR_NO_DATA,
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED,
	STATUS_NETWORK_ERROR_OPERATION_FAILED,
	STATUS_DEVELOPER_ERROR,
	STATUS_INTERRUPTED = 14,
	STATUS_TIMEOUT = 15,
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	STATUS_WRITE_SIZE_EXCEEDED,
	STATUS_STATE_KEY_NOT_FOUND,
	STATUS_STATE_KEY_LIMIT_EXCEEDED
}
public enum GP_GamesActivityResultCodes  {
	RESULT_OK = -1,
	RESULT_CANCELED,
	RESULT_FIRST_USER,
	/// <summary>
	/// RESULT_SIGN_IN_FAILED follows as 10002, and so on up to RESULT_INVALID_ROOM at 10008.
	/// </summary>
	RESULT_RECONNECT_REQUIRED = 10001,
	RESULT_SIGN_IN_FAILED,
	RESULT_LICENSE_FAILED,
	RESULT_APP_MISCONFIGURED,
	RESULT_LEFT_ROOM,
	RESULT_NETWORK_FAILURE,
	RESULT_SEND_REQUEST_FAILED,
	RESULT_INVALID_ROOM
}
public enum GP_InvitationType
{
	INVITATION_TYPE_REAL_TIME,
	INVITATION_TYPE_TURN_BASED
}
public enum GP_QuestSortOrder {
	SORT_ORDER_RECENTLY_UPDATED_FIRST,
	SORT_ORDER_ENDING_SOON_FIRST
}
/// <summary>
/// Values start at 1, so STATE_FAILED is 6 and 0 names no member.
/// </summary>
public enum GP_QuestState {
	STATE_UPCOMING = 1,
	STATE_OPEN,
	STATE_ACCEPTED,
	STATE_COMPLETED,
	STATE_EXPIRED,
	STATE_FAILED
}
/// <summary>
/// This enum has the same order as GP_RTM_PackageType, so a cast between the two keeps reliable at
/// 0 and unreliable at 1.
/// </summary>
public enum GP_RTM_MessageType
{
    Reliable,
    Unreliable
}
public enum GP_RTM_PackageType {
	RELIABLE,
	UNRELIABLE
}
public enum GP_RTM_ParticipantStatus
{
	STATUS_NOT_INVITED_YET,
	STATUS_INVITED,
	STATUS_JOINED,
	STATUS_DECLINED,
	STATUS_LEFT,
	STATUS_FINISHED,
	STATUS_UNRESPONSIVE
}
public enum GP_RTM_RoomStatus
{
	/// <summary>
	/// ROOM_VARIANT_DEFAULT is -1, so ROOM_STATUS_INVITING starts at 0 and ROOM_STATUS_ACTIVE is 3.
	/// </summary>
	ROOM_VARIANT_DEFAULT = -1,
	ROOM_STATUS_INVITING,
	ROOM_STATUS_AUTO_MATCHING,
	ROOM_STATUS_CONNECTING,
	ROOM_STATUS_ACTIVE
}
public enum GP_TBM_MatchStatus {
	MATCH_STATUS_AUTO_MATCHING,
	MATCH_STATUS_ACTIVE,
	MATCH_STATUS_COMPLETE,
	MATCH_STATUS_EXPIRED,
	MATCH_STATUS_CANCELED
}
public enum GP_TBM_MatchTurnStatus {
	MATCH_TURN_STATUS_INVITED,
	MATCH_TURN_STATUS_MY_TURN,
	MATCH_TURN_STATUS_THEIR_TURN,
	MATCH_TURN_STATUS_COMPLETE
}
public enum GP_TBM_MatchesSortOrder {
	SORT_ORDER_MOST_RECENT_FIRST,
	SORT_ORDER_SOCIAL_AGGREGATION
}
public enum GooglePurchaseState {
	PURCHASED, CANCELED, REFUNDED
}
public enum GoogleGender {
	Unknown, Male, Female
}
public enum InstagramPostResult {
	RESULT_OK,
	NO_APPLICATION_INSTALLED,
	USER_CANCELLED,
	SYSTEM_VERSION_ERROR,
	INTERNAL_EXCEPTION
}
