using UnityEngine;

/// <summary>
/// Offers a revive for coins or a rewarded video; the game ends when it is closed or its time
/// runs out.
/// </summary>
public class Popup_Revive : Popup {
    private float timeLeft;

    public override bool show() {
        VeltenixFlowConfiguration configuration = VeltenixFlow.instance.configuration;
        if (!configuration.enableRevive || !configuration.enableCoins) {
            return false;
        }
        timeLeft = configuration.timeToRevive;
        return base.show();
    }

    void Update() {
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0) {
            endGame();
        }
    }

    public void onReviveClick() {
        int coins = SaveGameSystem.instance.getCoins();
        int price = VeltenixFlow.instance.configuration.coinsToRevive;
        if (coins >= price) {
            SaveGameSystem.instance.setCoins(coins - price);
            // this hides the popup
            VeltenixFlow.instance.revive();
        }
    }

    public void onVideoClick() {
        Ads.instance.showRewardedVideo((Ads.RewardedVideoResult result) => {
            if (result == Ads.RewardedVideoResult.SUCCESS) {
                VeltenixFlow.instance.revive();
            }
        });
    }

    public void onCloseClick() {
        if (VeltenixFlow.instance.configuration.canCancel) {
            endGame();
        }
    }

    void endGame() {
        hide();
        VeltenixFlow.instance.terminateGame();
    }
}
