/*
 * Shows both players' scores as whole numbers every frame. It also fills the red bar with player
 * one's share of the total.
 */
using UnityEngine;
using UI = UnityEngine.UI;

public class ScoreKeeper : MonoBehaviour {

    public float player1Score;
    public float player2Score;

    public UI.Text playerOneScore;
    public UI.Text playerTwoScore;

    public UI.Image redBar;





    // Update is called once per frame
    void Update () {

        playerOneScore.text = "Player 1 Score: " + Mathf.FloorToInt(player1Score);
        playerTwoScore.text = "Player 2 Score: " + Mathf.FloorToInt(player2Score);

        ScoreBar();

    }

    void ScoreBar()
    {
        // Adding 1 to each score keeps the divisor above zero and starts the bar half full. Scores
        // 0 and 0 give 0.5. Scores 3 and 1 give 4/6, about 0.67.
        float playerPercScore = (player1Score + 1) / (player1Score + player2Score + 2);

        if(playerPercScore > 0 && playerPercScore <100)
        {
            redBar.fillAmount = playerPercScore;
        }


    }

}
