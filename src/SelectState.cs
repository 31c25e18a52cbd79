/*
 * Lists the chapters the player can pick, numbered upward from 1 after None.
 */
using UnityEngine;

public enum SelectState
{
    None =0,
    Chapter0=1,
    Chapter1,
    Chapter2,
    Chapter3,
    Chapter4,
    Chapter5,
    Chapter6,
    Ending,
}
