using UnityEngine;

/// <summary>
/// Hit points of a body. At none left it is dead.
/// </summary>
public class Health : MonoBehaviour
{
    public float health = 100;
    public bool isDead;

    public void Damage(float amount)
    {
        health = health - amount;
        if (health <= 0)
        {
            isDead = true;
        }
    }
}
