/*
 * Shows or hides a row of cup objects according to a life count stored through SetData.
 */
using UnityEngine;

public class SilvercupHandler : MonoBehaviour , IWidget, IHandlerBase
{
    public GameObject[] cups;

    int life;

    public SilvercupHandler()
    {
    }

    public void SetData(int _life)
    {
        life = _life;
        DoDataExchange();
    }

    public void DoDataExchange()
    {
        for (int i = 0; i < cups.Length; i++)
        {
            // Cups 0 through life are shown, so life 2 shows three cups and a negative life hides
            // all of them.
            if (life >= i)
                cups[i].SetActive(true);
            else
                cups[i].SetActive(false);
        }
    }

    public GameObject GetLastCup(int _life)
    {
        for (int i = 0; i < cups.Length; i++)
        {
            // Gives cups[life] for the stored life, and cups[0] when life is 0 or less or past the
            // end.
            if (life <= i)
                return cups[i].gameObject;
        }

        return cups[0].gameObject;
    }
}
