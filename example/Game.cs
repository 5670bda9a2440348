/*
 * The start plays the engine's part: it registers the two scenes that Scenes builds, runs the frames
 * at a fixed step, fires the attack clip's animation event, and turns a player's typed input into
 * button clicks, move input, key presses and waits. Look prints what the screen shows, as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    public const float Step = 0.02f;
    public static bool quit;
    static readonly Dictionary<Animator, float> attackTime = new Dictionary<Animator, float>();

    static Game()
    {
        SceneManager.AddScene("MainMenu", Scenes.BuildMainMenu);
        SceneManager.AddScene("GameScene", Scenes.BuildGameScene);
        Application.quitting += () => quit = true;
    }

    /// <summary>Opens the main menu, build index 0.</summary>
    public static void Begin()
    {
        quit = false;
        SceneManager.LoadScene(0);
        Frame();
    }

    public static void Frame()
    {
        EngineLoop.RunFrame(Step);
        // The attack clip's event: once IsAttacking has been true for the clip's length.
        foreach (PlayerActionsController actions in Object.FindObjectsOfType<PlayerActionsController>())
        {
            Animator animator = actions.GetComponent<Animator>();
            attackTime[animator] = animator.GetBool("IsAttacking") ? attackTime.GetValueOrDefault(animator) + Time.deltaTime : 0;
            if (animator.GetBool("IsAttacking") && attackTime[animator] >= animator.clipLength - 1e-4f)
                actions.OnAttackAnimationComplete();
        }
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Step) && !quit; i++) Frame();
    }

    /// <summary>The event system: a hidden or non-interactable button cannot be clicked.</summary>
    public static bool Click(string name)
    {
        Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        if (button == null || !button.interactable)
        {
            Console.WriteLine($"{name} cannot be clicked.");
            return false;
        }
        button.onClick.Invoke();
        Frame();
        return true;
    }

    /// <summary>The PlayerInput's move action, held until the next move.</summary>
    public static void Move(float x, float y)
    {
        foreach (PlayerMovement movement in Object.FindObjectsOfType<PlayerMovement>())
            movement.Move(new InputAction.CallbackContext(new Vector2(x, y)));
        Frame();
    }

    public static void Key(KeyCode key)
    {
        Input.PressKey(key);
        Frame();
    }

    public static string Look()
    {
        List<string> lines = new List<string> { $"-- {SceneManager.GetActiveScene().name}" };
        foreach (Behaviour ui in Object.FindObjectsOfType<Behaviour>())
        {
            if (ui is Image && ui.GetComponent<Button>() == null) lines.Add("panel " + ui.name);
            if (ui is Button button)
                lines.Add($"button {ui.name}{(button.interactable ? "" : " (not interactable)")}{(ui.GetComponent<Image>() is Image image ? " " + image.color : "")}");
            if (ui is TextMeshProUGUI text) lines.Add($"text {ui.name}: {text.text}");
        }
        GameObject player = Object.FindObjectOfType<CharacterManager>()?.currentCharacter;
        if (player != null) lines.Add($"character {Describe(player)}, facing {(player.transform.localScale.x < 0 ? "left" : "right")}");
        CinemachineVirtualCamera virtualCamera = Object.FindObjectOfType<CinemachineVirtualCamera>();
        if (virtualCamera != null)
            lines.Add($"camera follows {(virtualCamera.Follow == null ? "nothing" : virtualCamera.Follow.name)}, confined to {virtualCamera.GetComponent<CinemachineConfiner>()?.m_BoundingShape2D?.name}");
        if (GameObject.Find("CombatCam") != null) lines.Add("combat camera on");
        foreach (EnemyRandomWalk enemy in Object.FindObjectsOfType<EnemyRandomWalk>()) lines.Add("enemy " + Describe(enemy.gameObject));
        return string.Join(Environment.NewLine, lines);
    }

    static string Describe(GameObject fighter)
    {
        StatsManager stats = fighter.GetComponent<StatsManager>();
        Vector3 p = fighter.transform.position;
        return string.Format(CultureInfo.InvariantCulture, "{0} at ({1:F2}, {2:F2}), tag {3}, HP {4}/{5}", fighter.name, p.x, p.y, fighter.tag, stats.CurrentHP, stats.MaxHP);
    }

    /// <summary>One typed line: click NAME, move X Y, key KEY, wait SECONDS or look.</summary>
    public static void Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string[] numbers = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "click": Click(rest); break;
                case "move": Move(float.Parse(numbers[0], CultureInfo.InvariantCulture), float.Parse(numbers[1], CultureInfo.InvariantCulture)); break;
                case "key": Key(Enum.Parse<KeyCode>(rest)); break;
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "look": Console.WriteLine(Look()); break;
                case null: break;
                default: throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("Commands: click NAME | move X Y | key Escape | wait SECONDS | look");
        }
    }
}
