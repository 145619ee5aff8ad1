/*
 * Hooks every Parameter in the inspector array to this screen, then records ability purchases.
 * Each change marks the screen dirty and stores the new level, and a Heart change also raises the
 * heart timer's maximum. Leaving the screen saves only if something changed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterScreen : MonoBehaviour, IAbilityListener {

    public Parameter[] parameters;
    bool dirtyFlag = false;

    void Awake()
    {
        foreach(var parameter in parameters)
        {
            parameter.listener = this;
        }
    }

    public void OnBackClick()
    {

        // Saving is skipped when no ability changed since the screen opened.
        if (dirtyFlag)
            GameManager.PersistentStorage.SaveGame();
        SceneManager.LoadScene("Levels");
    }

    void IAbilityListener.OnParameterChanged(Parameter parameter)
    {

        dirtyFlag = true;

        var abilityType = parameter.abilityType;
        var parameterValue = parameter.Value;

        var level = parameter.Level;

        GameManager.PersistentStorage.SetAbilityLevel(abilityType, level);

        switch (abilityType)
        {

            // Max hearts equal the base count plus the rounded Heart value for the new level.
            case AbilityType.Heart: GameManager.HeartTimer.MaxHearts = 
                    GameManager.HeartTimer.initialHeartNumber + Mathf.RoundToInt(parameterValue);
                    break;
        }
    }

}
