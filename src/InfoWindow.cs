/*
 * Singleton popup that fills its title, description and one line per upgrade level from the
 * ability's data. It fades in through SmoothShow and then turns its inner child off and back on
 * over the next two frames. The OK button fades it out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InfoWindow : Singleton<InfoWindow>
{

    const int abilityLevelMax = 5;

    public Text header;
    public Text description;
    public Text[] abilitiesDescriptions;
    public CharacterAbilityData[] abilitesData;

    SmoothShow smoothShow;
    Transform winChild;

    protected override void Awake()
    {

        base.Awake();

        winChild = transform.GetChild(0).GetChild(0);

        smoothShow = GetComponent<SmoothShow>();
    }

    public void Show(AbilityType abilityType)
    {

        int abilityIndex = (int)abilityType;

        var data = abilitesData[abilityIndex]; //float values of each ability and other info

        header.text = data.title;
        description.text = data.description;

        for (int l = 0; l < abilityLevelMax; l++)
        {

            // value[l + 1] skips index 0, the level-zero value that Parameter.Value reads before
            // any purchase, so value needs at least six entries.
            string abilityDescription = string.Format("+ {0} {1}", data.value[l + 1], data.smallWord);
            abilitiesDescriptions[l].text = abilityDescription;
        }

        smoothShow.Show(true);
        StartCoroutine(ShowCoroutine());

    }

    IEnumerator ShowCoroutine()
    {

        yield return null;
        winChild.gameObject.SetActive(false);
        yield return null;
        winChild.gameObject.SetActive(true);
    }

    public void OnOKClick()
    {

        smoothShow.Show(false);
    }
}
