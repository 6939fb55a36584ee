/*
 * Runs the main menu. It loads the stored difficulty and the best score for each difficulty from
 * PlayerPrefs. It shows the best score for the selected difficulty in that difficulty's color, and
 * lets UI buttons step the difficulty between 1 and 3, open the credits, quit, or load the game
 * scene. Each frame it also pushes a decorative triangle toward the mouse cursor while its hue
 * cycles. The chosen difficulty is written back to PlayerPrefs only when the game scene is loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Ranges from 1 to 3; minus one, it indexes difficultyStatesList, so 2 shows "Moyen".
    /// </summary>
    public int difficultyLevel;
    public List<string> difficultyStatesList = new List<string> { "Facile", "Moyen", "Difficile" };
    Vector3 triangleScreenPosition;
    float distanceX, distanceY, totalDistance;
    float hue;
    public float triangleColorTint, triangleColorSpeed;
    public Vector3 currentVelocity;
    public float speed;
    float maxScore1, maxScore2, maxScore3;
    Vector3 triangleDirection;
    public Color saColor, sbColor, scColor, grayColor;

    public GameObject creditsWindow, menuTriangle;
    public Rigidbody2D rb;
    SpriteRenderer triangleSr;
    public Camera MainCamera;
    public Text maxScoreText, currentDifficultyText;
    bool hasStarted=false;
    bool inCreditWindow;

    void Start()
    {
        // Récupérer l'état de la difficulté et mettre à jour le texte
        difficultyLevel = PlayerPrefs.GetInt("difficultyLevel");
        maxScore1 = PlayerPrefs.GetInt("maxScore1");
        maxScore2 = PlayerPrefs.GetInt("maxScore2");
        maxScore3 = PlayerPrefs.GetInt("maxScore3");
        
        // Vérifier si difficulty state aurait une valeur inexistante
        if (difficultyLevel < 1 || difficultyLevel > 3)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so a first launch lands here.
            // DeleteAll also erases the stored best scores, though the fields above keep the
            // values already read.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("difficultyLevel", 2);
            difficultyLevel = 2;
        }

        // Reached only with a level from 1 to 3, so the index is always 0, 1 or 2.
        currentDifficultyText.text = difficultyStatesList[difficultyLevel - 1];
        rb = menuTriangle.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (!hasStarted)
        {
            hasStarted = true;
        }

        if (difficultyLevel == 1)
        {
            maxScoreText.color = saColor;
            maxScoreText.text = string.Format("Score Max:\n{0}",maxScore1);
        }
        else if (difficultyLevel == 2)
        {
            maxScoreText.color = sbColor;
            maxScoreText.text = string.Format("Score Max:\n{0}", maxScore2);
        }
        else
        {
            maxScoreText.color = scColor;
            maxScoreText.text = string.Format("Score Max:\n{0}", maxScore3);
        }

        Vector3 mousePosition = Input.mousePosition;
        triangleScreenPosition = MainCamera.WorldToScreenPoint(menuTriangle.transform.position);
        distanceX = mousePosition.x - triangleScreenPosition.x;
        distanceY = mousePosition.y - triangleScreenPosition.y;
        totalDistance = Mathf.Sqrt(Mathf.Pow(distanceX, 2) + Mathf.Pow(distanceY, 2));
        // Dividing by the Euclidean length gives a unit vector, e.g. an offset of (30, 40) pixels
        // yields (0.6, 0.8), so the force below depends on speed and not on cursor distance.
        triangleDirection = new Vector2(distanceX / totalDistance, distanceY / totalDistance);
        // Quaternion.Lerp clamps its factor at 1, so at 50 frames per second or slower the
        // triangle snaps straight to face the cursor.
        menuTriangle.transform.rotation = Quaternion.Lerp(menuTriangle.transform.rotation, Quaternion.LookRotation(Vector3.forward, triangleDirection), Time.deltaTime * 50);
        rb.AddForce(triangleDirection * speed);


        //color
        triangleSr = menuTriangle.GetComponent<SpriteRenderer>();
        hue += triangleColorSpeed * Time.deltaTime;
        // Repeat wraps the hue into [0, 1), so with triangleColorSpeed 0.1 the color cycles once
        // every 10 seconds.
        hue = Mathf.Repeat(hue, 1f);
        Color thecolor = Color.HSVToRGB(hue, triangleColorTint, 1f);
        triangleSr.color = thecolor;

        // Holding the left mouse button on any frame while the credits are open closes them.
        if (Input.GetKey(KeyCode.Mouse0) && inCreditWindow)
        {
            creditsWindow.SetActive(false);
            inCreditWindow = false;
        }
    }

    public void LoadGameScene()
    {
        // LoadScene completes on the next frame, so the difficulty below is still saved before the
        // menu unloads.
        SceneManager.LoadScene("SampleScene");
        PlayerPrefs.SetInt("difficultyLevel", difficultyLevel);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    // Fonction pour diminuer le niveau de difficulté
    public void lowerDifficultyLevel()
    {
        // Stops at 1, so the text index never goes below 0.
        if (difficultyLevel >1)
        {
            difficultyLevel -= 1;
            currentDifficultyText.text = difficultyStatesList[difficultyLevel - 1];
        }
    }

    // Fonction pour augmenter le niveau de difficulté
    public void higherDifficultyLevel()
    {
        // Stops at 3, the last entry of difficultyStatesList.
        if ((difficultyLevel < 3))
        {
            difficultyLevel += 1;
            currentDifficultyText.text = difficultyStatesList[difficultyLevel - 1];
        }
    }

    public void ShowCredits()
    {
        creditsWindow.SetActive(true);
        inCreditWindow = true;
    }
}
