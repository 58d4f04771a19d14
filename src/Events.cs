/// <summary>
/// Event identifiers that are passed to Messenger handlers and invocations.
/// </summary>
public enum Events
{
    OnPlayerDied, OnPlayerRespawned, OnLevelEnded, OnCoinCollected, OnUIUpdated, OnPlayerSkinSelected, OnAdsShowed, OnSettingsUpdated, OnEnemyDied, OnHelpActivated
}
