/*
 * Runs a timed lockout on the attached UI Button. StartCooldown disables the button, arms the
 * timer and shows the overlay, and Update then counts the timer down each frame while driving the
 * optional text, fill image and canvas group. During the last second the group fades out, and at
 * the end the button is enabled again, the visuals are reset and an optional scale bounce plays.
 */
using UnityEngine;
using UI = UnityEngine.UI;

public class CooldownButton : MonoBehaviour
{
    public float cooldownTime = 10;
    public bool bounceOnEnable = true;
    public UI.Image fillImage;
    public UI.Text timerText;
    public CanvasGroup cooldownGroup;

    [HideInInspector]
    public UI.Button button;

    /// <summary>
    /// A negative value means idle; Update does nothing until StartCooldown sets it to
    /// cooldownTime.
    /// </summary>
    float timer = -1;
    bool tween = false;

    void Awake()
    {
        button = GetComponent<UI.Button>();

        if (Main.unlock)
        {
            cooldownTime = 5;
        }
    }

    void Update()
    {
        if (timer >= 0)
        {
            timer -= Time.deltaTime;

            if (timerText)
                timerText.text = ((int)Mathf.Clamp(timer + 1, 0, cooldownTime)).ToString();

            if (fillImage)
                fillImage.fillAmount = 1 - ((cooldownTime - timer) / cooldownTime);

            if (timer <= 1)
            {
                if (cooldownGroup && !tween)
                {
                    // The flag keeps the one-second fade from restarting every frame;
                    // StartCooldown clears it for the next run.
                    tween = true;
                    LeanTween.value(gameObject, f => cooldownGroup.alpha = f, 1, 0, 1)
                             .setEase(LeanTweenType.easeInOutSine);
                }
            }

            // Finishing at 0.01 rather than 0 lets the last frame land without waiting for an
            // extra tick.
            if (timer <= 0.01f)
            {
                button.interactable = true;
                timer = -1;

                if (cooldownGroup)
                    cooldownGroup.alpha = 0;

                if (fillImage)
                    fillImage.fillAmount = 0;

                if (bounceOnEnable)
                    LeanTween.scale(gameObject, 1.05f * Vector3.one, 0.25f).setOnComplete(() =>
                    {

                        LeanTween.scale(gameObject, Vector3.one, 0.75f)
                               .setEase(LeanTweenType.easeOutBounce);
                    });
            }
        }
    }

    public void StartCooldown()
    {
        timer = cooldownTime;
        button.interactable = false;
        tween = false;

        if (cooldownGroup)
            cooldownGroup.alpha = 1;

        if (fillImage)
            fillImage.fillAmount = 1;
    }
}
