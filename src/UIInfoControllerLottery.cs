/*
 * Shows lottery rewards on a fixed set of cards. On enable, every card and the Button child are
 * hidden. ShowLotteryResults fills one card per result and then reveals them with a coroutine, one
 * card every 0.8 s, each with an effect and a sound 0.5 s later. The button appears one second
 * after the last card. For example, with three results the cards appear at 0.8, 1.6 and 2.4 s, and
 * the button appears at 3.4 s. The result count must not exceed lotteryCards.Length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIInfoControllerLottery : MonoBehaviour {

	public Transform[] lotteryCards;

	public AudioClip cardSfx;


	private void OnEnable() {
		// When activated, close all cards
		for (int i = 0; i < lotteryCards.Length; i++) {
			lotteryCards[i].gameObject.SetActive(false);
		}

		transform.Find("Button").gameObject.SetActive(false);
	}


	// Called from UIController
	public void ShowLotteryResults(List <DataStructs.LotteryResult> lotteryResults) {
		RefreshLotteryCards(lotteryResults);

		StartCoroutine(ShowCards(lotteryResults.Count));
	}


	private void RefreshLotteryCards(List<DataStructs.LotteryResult> lotteryResults) {
		for (int i = 0; i < lotteryResults.Count; i++) {
			// Types 1 and 2 set the coin or diamond sprite with a fixed label. Type 3 sets the
			// hero's reward icon. Any other type keeps the card's previous icon and name, but its
			// amount is still written.
			switch (lotteryResults[i].type) {
				case 1:
					lotteryCards[i].Find("Icon").GetComponent<Image>().sprite = IconCenter.Instance.rewardCoin;
					lotteryCards[i].Find("Name").GetComponent<Text>().text = "金 币";
					break;
				case 2:
					lotteryCards[i].Find("Icon").GetComponent<Image>().sprite = IconCenter.Instance.rewardDiamond;
					lotteryCards[i].Find("Name").GetComponent<Text>().text = "钻 石";
					break;
				case 3:
					// Hero's drawn
					lotteryCards[i].Find("Icon").GetComponent<Image>().sprite = IconCenter.Instance.GetRewardHero(lotteryResults[i].id);
					// Keeps only the part of the configured name before the first '·', or the
					// whole name if there is none.
					lotteryCards[i].Find("Name").GetComponent<Text>().text = ConfigLoader.GetHero(lotteryResults[i].id).name.Split('·')[0];
					break;
			}

			lotteryCards[i].Find("Amount").GetComponent<Text>().text = lotteryResults[i].amount.ToString();
		}
	}


	private IEnumerator ShowCards(int count) {		
		for (int i = 0; i < count; i++) {
			yield return new WaitForSeconds(0.8f);

			lotteryCards[i].gameObject.SetActive(true);

			UIFXController.Instance.PlayFXAt("Info", "RewardCard", lotteryCards[i].position);
			// Started as its own coroutine so the sound delay does not hold up the next card's 0.8
			// s wait.
			StartCoroutine(WaitAndPlayCardSfx());
		}

		
		yield return new WaitForSeconds(1f);

		transform.Find("Button").gameObject.SetActive(true);
	}

	private IEnumerator WaitAndPlayCardSfx() {
		yield return new WaitForSeconds(0.5f);

		if (cardSfx != null) {
			UISoundController.Instance.PlaySFX(cardSfx);
		}
	}
}
