/*
 * Scene-wide sprite lookup: Awake publishes the component as Instance, and the getters turn ids
 * into indexes of inspector-assigned arrays.
 */
using UnityEngine;

public class IconCenter : MonoBehaviour
{
    public Sprite[] heroPortraits;
    public Sprite heroEmpty;
    public Sprite[] emblemIcons;
    public Sprite[] emblemFrames;
    public Sprite emblemFrameSpecial;
    public Sprite[] skillIcons;
    public Sprite[] skillExIcons;
    public Sprite[] leaderSkillIcons;
    public Sprite[] achievementIcons;
    public Sprite[] shopIcons;
    public Sprite[] stagePreviews;
    public Sprite rewardCoin;
    public Sprite rewardDiamond;
    public Sprite[] rewardHeroes;
    public Sprite[] classIcons;
    public Sprite[] qualityTexts;

    // For Singleton
    public static IconCenter Instance { get; private set; }

    #region Unity Methods
    void Awake() {
        // For Singleton
        Instance = this;
    }
    #endregion

    #region Public Methods
    public Sprite GetHeroPortrait(int id) {
        // Ids start at 1, so zero or negative means no hero and gets the empty sprite.
        if(id <= 0) {
            return heroEmpty;
        }
        // Id 1 maps to element 0.
        return heroPortraits[id - 1];
    }

    public Sprite GetEmblemFrame(int level) {
        // Unlike the id getters, level is used directly as the index.
        return emblemFrames[level];
    }

    public Sprite GetAchievementIcon(int id) {
        return achievementIcons[id - 1];
    }

    public Sprite GetShopIcon(int id) {
        return shopIcons[id - 1];
    }

    public Sprite GetStagePreview(int id) {
        return stagePreviews[id - 1];
    }

    public Sprite GetRewardHero(int id) {
        return rewardHeroes[id - 1];
    }
    #endregion
}
