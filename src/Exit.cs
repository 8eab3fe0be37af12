/*
 * Any collider entering this trigger logs a message and loads the named scene; no tag is checked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Exit : MonoBehaviour
{
    public Coordinate exitCoordinates { get; set; }

    private void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log("You have reached the exit!");
        SceneManager.LoadScene("WorldBuildTestScene");
    }

}
