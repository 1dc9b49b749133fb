/*
 * One row of the hero bonus list. RefreshPanel loads the bonus config by id and greys the
 * background when AchievementCenter reports the bonus inactive. It then writes the effect text and
 * fills one portrait slot per required hero. It relies on the child references cached in Awake.
 */
using UnityEngine;
using static ConfigLoader;
using GlobalEnum;
using System.Text;
using UnityEngine.UI;

public class UIControllerHeroBonusListElement : MonoBehaviour
{
    Image _bg;
    Text _bonus;
    Transform _portraitRoot;

    HeroBonus _template;
    StringBuilder _sb;

    void Awake()
    {
        _bg = transform.Find("Bg").GetComponent<Image>();
        _bonus = transform.Find("Bonus").GetComponent<Text>();
        _portraitRoot = transform.Find("Portraits");
    }

    public void RefreshPanel(int id)
    {
        // An id past the configured count hides the row; nothing in this method turns the row back
        // on.
        if (id > ConfigLoader.GetHeroBonusCount())
        {
            gameObject.SetActive(false);
            return;
        }

        _template = ConfigLoader.GetHeroBonus(id);
        _bg.color = AchievementCenter.Instance.IsHeroBonusActive(id) ? Color.white : Color.grey;

        _bonus.text = GetDescText();
        _bonus.color = Color.yellow;


        for (int i = 0; i < _portraitRoot.childCount; i++)
        {
            // Portrait slots beyond the required hero list are hidden.
            if (i >= _template.heroReqList.Count)
            {
                _portraitRoot.GetChild(i).gameObject.SetActive(false);
                continue;
            }
            _portraitRoot.GetChild(i).GetChild(0).GetComponent<Image>().sprite =
                IconCenter.Instance.GetHeroPortrait(_template.heroReqList[i]);

            // Heroes at level 0 are drawn black; heroes with a level above 0 are drawn in full
            // colour.
            _portraitRoot.GetChild(i).GetChild(0).GetComponent<Image>().color =
                GlobalData.Instance.GetHeroState(_template.heroReqList[i]).Level > 0 ? Color.white : Color.black;

            _portraitRoot.GetChild(i).GetChild(1).GetComponent<Text>().text =
                    GlobalMethods.GetHeroNameByQuality(_template.heroReqList[i]);
        }

    }

    /// <summary>
    /// Each positive stat bonus adds one line formatted as a percentage; for example, addAttack 0.1
    /// gives "atk +10%". Zero or negative values are left out.
    /// </summary>
    string GetDescText()
    {
        _sb = new StringBuilder();

        _sb.Append(_template.effectDesc);
        if (_template.addAttack > 0)
        {
            _sb.Append("\n");
            _sb.Append(string.Format("atk +{0:0%}", _template.addAttack));
        }
        if (_template.addDef > 0)
        {
            _sb.Append("\n");
            _sb.Append(string.Format("def +{0:0%}", _template.addDef));
        }
        if (_template.addHp > 0)
        {
            _sb.Append("\n");
            _sb.Append(string.Format("hp +{0:0%}", _template.addHp));
        }

        return _sb.ToString();
    }
}
