/*
 * On the gameplay scene, shows the key pass object only while the current level is not completed;
 * HideKeyPass hides it on request.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TileBehaviourExit : TileBehaviourBase
{
    [Header("--Other--")]
    [SerializeField]
    private GameObject _keypass;

    protected override void Awake()
    {
        base.Awake();

        if (SceneManager.GetActiveScene().name.Equals("GameplayScene", StringComparison.OrdinalIgnoreCase))
        {
            _keypass.SetActive(!GameData.CurrentLevelData.Completed);
        }
    }

    public void HideKeyPass()
    {
        _keypass.SetActive(false);
    }
}
