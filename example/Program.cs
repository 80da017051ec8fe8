// Plays the engine's part for one short session: the menu opens at scene 0, the logo ends, Play,
// level 1, the objective, the guards go down, success, Next, and the menu is back with level 2 open.
using Console = System.Console;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one scripted session: Step prints a heading, then Engine.Run advances the given seconds
/// so the scripts can react. Between steps the driver calls the handlers that a tap or an event
/// would. The exit code reflects the success panel and the level 2 button.
/// </summary>
public static class Program
{
    static void Step(string what, float seconds)
    {
        Console.WriteLine("== " + what);
        Engine.Run(seconds);
    }

    public static int Main()
    {
        Scenes.RegisterAll();
        Application.LoadLevel(0);
        Step("Scene 0, the main menu, opens", 1f);
        // SendMessage calls OnAnimEnd by name on the logo's components.
        GameObject.Find("LogoAnimation").SendMessage("OnAnimEnd");
        Step("The logo animation ends", 0.5f);

        Object.FindObjectOfType<MainMenu>().PlayBtnPressed();
        Step("Play is pressed", 2f);
        Object.FindObjectOfType<MainMenu>().LevelSelected(1);
        Step("Level 1 is chosen", 3.5f);

        Step("The objective is typed", 1f);
        UIManager ui = Object.FindObjectOfType<UIManager>();
        Console.WriteLine("Objective: " + GameObject.Find("Objective").GetComponent<Text>().text);
        ui.ObjectiveOkBtnPressed(GameObject.Find("OkBtn"));
        Step("OK is pressed", 1.5f);

        // Each Enemy-tagged guard takes four hits of 30, 120 in all, with 0.2 s run after each
        // hit.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
            for (int hit = 0; hit < 4; hit++)
            {
                enemy.SendMessage("ApplyDamage", 30f);
                Engine.Run(0.2f);
            }
        Step("Every guard is down", 3.5f);
        bool success = ui.LevelSuccessPanel.activeSelf;
        Console.WriteLine("Success panel shown: " + success + ", UnLockedLevels " + PlayerPrefs.GetInt("UnLockedLevels"));

        ui.NextBtnPressed();
        Step("Next is pressed", 2f);
        MainMenu menu = Object.FindObjectOfType<MainMenu>();
        // The bool check on menu gives false when no MainMenu was found. Child 1 is Level2, since
        // Scenes.Menu adds Level1 to Level10 in order.
        bool level2 = menu && menu.LevelBtnParent.transform.GetChild(1).GetComponent<Button>().interactable;
        Console.WriteLine("Back in " + Application.loadedLevelName + ", level selection in, level 2 unlocked: " + level2
            + " (LevelSelected " + PlayerPrefs.GetInt("LevelSelected") + ", UnLockedLevels " + PlayerPrefs.GetInt("UnLockedLevels") + ")");
        // Returns 0 only when both checks pass.
        return success && level2 ? 0 : 1;
    }
}
