/*
 * Keeps the player's star currency and the power-up tables. Power-up ids from iapGuide to
 * iapSuperKey index IAPCost and IAPDesciption, and IAPPurchase holds pairs of star amount and
 * price. Spending during play goes into tmpStarCash, which CommitStarCash folds into starCash and
 * saves, or resetStarCash discards.
 */
using UnityEngine;
using System;

public class IAP : MonoBehaviour
{
	public static int iapGuide = 0;
	public static int iapSuperGuide = 1;
	public static int iapMagnet = 2;
	public static int iapSuperMagnet = 3;
	public static int iapSticky = 4;
	public static int iapInvincible = 5;
	public static int iapPan = 6;
	public static int iapKey = 7;
	public static int iapSuperKey = 8;
	public static int[] IAPCost = {100,200,250,500,750,1000,1000,1000, 25000};
	//stars - Guide (<), SuperGuide (<<), Magnet (o), SuperMagnet (oo), Sticky (o=), Invincibility (&), Pan&Zoom (Earth), Key (key), SuperKey (key.key)
	
	public static string IAPInstructions = "Toggle PowerUps !";
	public static string[] IAPDesciption = {
			"Guide - for more exact jumping", "Super Guide - for ultimate precision jumping", 
			"Magnet - Pull nearby stars to Flubby", "Super Magnet - Pull stars from further away", 
			"Sticky - Flubby sticks to walls", "Invincibilty - Invincibile Flubby", "Pan & Zoom - A zoomed out map view of the level", 
	        "Key - Unlock next level", "Super Key - Unlock all levels"
		};
	/// <summary>
	/// Entries pair up by offer: index 2i holds the star amount and 2i+1 the price shown, so offer
	/// 1 reads 10,000 for £9.99.
	/// </summary>
	public static string[] IAPPurchase = {"25,000", "£19.99", "10,000", "£9.99", "5000", "£4.99", "2500", "£2.49p", "700", "69p", "Free", ""};
	
	//Persistent star cash (can change to other types of currency)
	public static long starCash = 0;	
	public static long tmpStarCash = 0;
	
	public static void CommitStarCash() {
		starCash += tmpStarCash;
		SaveStarCash();
		resetStarCash();
	}
	
	public static void resetStarCash() {
		tmpStarCash = 0;
	}
	
	public static void AddTmpStarCash(long stars) {
		tmpStarCash += stars;
	}
	
	public static void SubTmpStarCash(long stars) {
		tmpStarCash -= stars;
	}
	
	public static void UpdateStarCash(tk2dTextMesh tmStarCash)
	{
		if (tmStarCash != null)
		{
			// Shows committed plus pending stars, so 500 saved with -200 pending displays 300.
			tmStarCash.text = "" + (starCash + tmpStarCash);
			tmStarCash.Commit();
		}
	}
	
	public static void UpdateIAPPrice(tk2dTextMesh tmStar, int iap)
	{
		if (tmStar != null)
		{
			tmStar.text = "" + IAPCost[iap];
			tmStar.Commit();
		}
	}
	
	public static void UpdateStarPrice(tk2dTextMesh tmStar, tk2dTextMesh tmCost, int i)
	{
		// Turns the offer number into the index of its star entry.
		i *= 2;
		if (tmStar != null)
		{
			tmStar.text = "" + IAPPurchase[i];
			tmStar.Commit();
			tmCost.text = "" + IAPPurchase[i + 1];
			tmCost.Commit();
		}
	}


	public static void BuyStars(int i)
	{
		// Strips the thousands commas before parsing: offer 2 reads 5000 and adds 5000 stars,
		// saved at once without touching tmpStarCash.
		long stars = Convert.ToInt32(IAPPurchase[i*2].Replace(",", ""));
		
		starCash += stars;	
		SaveStarCash();
	}
	
	public static void GainStars(int n)
	{
		starCash += n;
		SaveStarCash();
	}

	private static void SaveStarCash()
	{
        // Stored as a decimal string under the key starCash.
        EncryptedPlayerPrefs.SetString("starCash", "" + starCash);
	}
}
