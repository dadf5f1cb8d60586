/*
 * Plays a slot-machine roll that settles the digit slots one after another from left to right,
 * builds a number from the settled digits, and adds twice that number to the player's money before
 * fading the panel out. GetCoinsValue starts the coroutine; a second call while one runs starts
 * another roll in parallel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomCoins : MonoBehaviour {

    public Text[] randomSlots;
    public Text totalRewardText;
    public Color notSetColor;
    public Color setColor;

    public AudioSource audioSource;
    public AudioClip coinRollSound;
    public AudioClip coinWinSound;




    public void GetCoinsValue() {
        StartCoroutine(randomizeCoins());
    }

    IEnumerator randomizeCoins() {
        int randomValue = 0;
        int decimalModificator = 100;
        int totalReward = 0;

        totalRewardText.text = string.Empty;

        for(int a = 0; a < randomSlots.Length; a++) {
            randomSlots[a].color = notSetColor;
        }

        yield return new WaitForSeconds(0.5f);
        // Each slot spins for 80 ticks of about 0.016 s (roughly 1.3 s); the inner loop rerolls
        // only slots from i onward, so digits already settled stay fixed.
        for(int i = 0; i < randomSlots.Length; i++) {
            for(int x = 0; x < 80; x++) {
                yield return new WaitForSeconds(0.016f);
                for(int b = i; b < randomSlots.Length; b++) {
                    randomSlots[b].text = Random.Range(0, 10).ToString();
                }
                // The roll sound plays on every third tick, 27 times per slot.
                if(x % 3 == 0) {
                    audioSource.PlayOneShot(coinRollSound);
                }
            }
            // The first digit is drawn from 1 to 9 so the leading place is never zero; with three
            // slots the places are 100, 10 and 1, giving 100 to 999.
            int decRand = Random.Range(i == 0 ? 1 : 0, 10);
            randomValue += decRand * decimalModificator;
            decimalModificator /= 10;

            randomSlots[i].text = decRand.ToString();
            randomSlots[i].color = setColor;
            audioSource.PlayOneShot(coinWinSound);
        }

        // For example, digits 4, 0 and 7 give 407 and a reward of 814.
        totalReward = randomValue * 2;
        totalRewardText.text = "+" + totalReward + "$";
        SinglentonMonoBehaviour<GameData>.instance.money += totalReward;
        CanvasManager.instance.inGameCanvasController.UpdateMoneyText();

        yield return new WaitForSeconds(1.75f);
        CanvasManager.instance.inGameCanvasController.FadeCoinsRandomAlpha(false);

        yield return null;
    }

}
