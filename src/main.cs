/*
 * Each frame, checks the keyboard and loads a scene by name: Q, W and E load the three Main
 * scenes, while A, S and D load the three Easy scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyDown is true only on the frame a key goes down, so holding a key does not reload
        // the scene repeatedly.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            SceneManager.LoadScene("Main1");
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            SceneManager.LoadScene("Main2");
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            SceneManager.LoadScene("Main3");
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            SceneManager.LoadScene("Easy1");
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            SceneManager.LoadScene("Easy2");
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            SceneManager.LoadScene("Easy3");
        }
    }
}
