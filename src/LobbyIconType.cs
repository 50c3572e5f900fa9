// Each value is the slot of its icon in LobbyManager.listLobbyIcons (0..15); the icon-location table's iid is value + 1.
public enum LobbyIconType
{
	CohortSale,
	OnecoinChallenge,
	Quest,
	League,
	SweetGarden,
	StepSpin,
	DailyBonusLevel,
	BuffItem,
	ChristmasEvent,
	CommonSeasonEventSpin,
	CrossPromotion,
	EventSpin,
	RemoveAd,
	SeasonEventSalePackage,
	Subscription,
	Shop,
}
