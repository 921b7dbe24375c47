/*
 * Base for mini-games, which subclasses start through Init with a difficulty and a parameter;
 * isStandalone defaults to true.
 */
using UnityEngine;

public abstract class MiniGame : MonoBehaviour
{
    public bool isStandalone = true;

    public abstract void Init(int difficulty, int parameter);
}
