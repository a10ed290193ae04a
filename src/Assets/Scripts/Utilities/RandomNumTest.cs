/*
 * Fills numberList with every value from 0 to numPlayers - 1 in random order. It draws from an
 * integer range whose upper bound is excluded and redraws any repeat.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomNumTest : MonoBehaviour
{
    public int numPlayers = 4;
    public List<int> numberList = new List<int>();
    void Start()
    {
        Random.seed = Random.RandomRange(0, 100);
        for (int i = 0; i < numPlayers; i++)
        {
            numberList.Add(ChooseRandom());
        }
    }
    int ChooseRandom()
    {
        int num = Random.RandomRange(0, numPlayers);
        if (numberList.Contains(num))
        {
            return ChooseRandom();
        }
        Debug.Log("Got a number : " + num);
        return num;
    }
}
