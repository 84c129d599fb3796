/*
 * Eases the music volume each frame toward 0.15, or toward silence when GameOver starts, when it
 * also plays the game-over feedback.
 */
using UnityEngine;
using MoreMountains.Feedbacks;

public class BGM : MonoBehaviour
{
    public MMFeedbacks OnGameOver;
    public AudioSource source;
    public float speed = 3f;

    private float target = 0.15f;

    void Start()
    {
        GameManager.Instance.OnPhaseStart += OnPhaseStart;
    }

    void Update()
    {
        source.volume = Mathf.Lerp(source.volume, target, Time.deltaTime * speed);
    }

    void OnPhaseStart(GameManager.Phase phase)
    {
        if (phase == GameManager.Phase.GameOver)
        {
            target = 0f;
            OnGameOver?.PlayFeedbacks();
        }
        else
        {
            target = 0.15f;
        }
    }
}
