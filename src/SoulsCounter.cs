/*
 * Holds the souls total. AddSouls accepts negative amounts and floors the total at 0, so 3 plus -5
 * gives 0.
 */
using UnityEngine;

public class SoulsCounter : MonoBehaviour
{
    private int _souls;

    public int Souls { get => _souls; }

    private void Start()
    {
        _souls = 0;
    }

    public void AddSouls(int soulsToAdd)
    {
        _souls += soulsToAdd;
        if (_souls <= 0)
        {
            _souls = 0; 
        }
    }
}
