/*
 * Drives an in-app purchase screen: it starts the purchase handler, sends each offer or ad-removal
 * choice to its matching purchase call, and refreshes the store's coin display on start and after
 * each coin purchase the handler reports.
 */
using System;
using UnityEngine;

public class InAppScreenHandler : MonoBehaviour
{
    public event Action UpdateCoinsAndCoins;

    private void Start()
    {
        // The handler is set up before the first coin refresh reads store values.
        InAppHandler.initialize();
        this.reloadCoins();
    }

    private void OnEnable()
    {
        // Subscribing here and removing in OnDisable keeps one subscription while the screen is
        // active, so re-enabling does not refresh twice.
        InAppHandler.CoinsPurchased += this.updateCoins;
    }

    private void OnDisable()
    {
        InAppHandler.CoinsPurchased -= this.updateCoins;
        // Also drops every listener of this screen's own event.
        this.UpdateCoinsAndCoins = null;
    }

    /// <summary>
    /// c is the purchased amount and is only logged; the display reloads from the store instead.
    /// </summary>
    private void updateCoins(int c)
    {
        MonoBehaviour.print("Coins bought" + c.ToString());
        this.reloadCoins();
    }

    private void reloadCoins()
    {
        // mainStore must be assigned before Start, or this throws a NullReferenceException.
        this.mainStore.updateCoinsValue();
    }

    private void AdStatus(bool status)
    {
        MonoBehaviour.print("Ad Status = " + status.ToString());
    }

    private void Offer1Selected()
    {
        InAppHandler.Purchase_Coins1();
    }

    private void Offer2Selected()
    {
        InAppHandler.Purchase_Coins2();
    }

    private void Offer3Selected()
    {
        InAppHandler.Purchase_Coins3();
    }

    private void Offer4Selected()
    {
        InAppHandler.Purchase_Coins4();
    }

    private void Offer5Selected()
    {
        InAppHandler.Purchase_Coins5();
    }

    private void Offer6Selected()
    {
        InAppHandler.Purchase_Coins6();
    }

    private void Offer7Selected()
    {
        InAppHandler.Purchase_Coins7();
    }

    private void removeAdsSelected()
    {
        InAppHandler.Purchase_AdRemoval();
    }

    private void resetAds()
    {
    }

    private void BackButtonPressed()
    {
        // Deactivating runs OnDisable, which stops purchase notifications for this screen.
        base.gameObject.SetActive(false);
    }

    private const int BUY_COINS_COST_IN_Coins = 100;

    private const int COINS_FOR_Coins = 1000;

    public StoreMain mainStore;
}
