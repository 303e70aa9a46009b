/*
 * Shows a new record number briefly with confetti. The confetti is skipped on Low quality, stops
 * after half a second, and the popup hides after 1.5 seconds. Stop cancels all pending invokes, so
 * calling it early also drops the scheduled confetti stop.
 */
using UnityEngine;

public class RecordPopup : MonoBehaviour
{
    public ShadowedTextMesh recordDisplay;
    public ParticleSystem confetti1;
    public ParticleSystem confetti2;

    public void Init()
    {
    }

    public void Play(int number)
    {
        gameObject.SetActive(true);
        recordDisplay.Text = number.ToString("n0", Helper.numberFormatter);

        if (QualityManager.currentLevel != QualityManager.Level.Low)
        {
            confetti1.Play();
            confetti2.Play();

            this.Invoke(StopConfetti, 0.5f);
        }

        this.Invoke(Stop, 1.5f);
    }

    public void StopConfetti()
    {
        confetti1.Stop();
        confetti2.Stop();
    }

    public void Stop()
    {
        CancelInvoke();
        gameObject.SetActive(false);
    }
}
