/*
 * Returns 0 to length-1 in random order using a Fisher–Yates shuffle, which swaps each position
 * from the end with a random position at or before it. A length of 0 gives an empty array.
 */
using UnityEngine;

public static class GameHelper
{
    public static int[] RandomTheNum(int length)
    {

        int[] result = new int[length];
        for (int i = 0; i < length; i++)
        {
            result[i] = i;
        }
        int rnd, tmp;
        for (int i = result.Length - 1; i > 0; i--) 
        {
            rnd = Random.Range(0, i + 1); // 得到的是 0 ~ i的一个整数x， 使其与i交换
            tmp = result[i];
            result[i] = result[rnd];
            result[rnd] = tmp;
        }
        return result;
    }
}
