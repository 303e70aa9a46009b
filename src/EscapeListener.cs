/*
 * Spawns a single listener object that raises a static event whenever Escape is pressed, except on
 * the iPhone player.
 */
using EventExtensions;
using UnityEngine;

public class EscapeListener : MonoBehaviour
{
    public static bool created;

    public static event EventDelegate EscapeEvent;

    public static void Create()
    {
        if (!created && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            CreationHelper.SpawnScriptInstance<EscapeListener>();
            // On the iPhone player this stays false, so Create does nothing there.
            created = true;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscapeEvent.Fire();
        }
    }
}
