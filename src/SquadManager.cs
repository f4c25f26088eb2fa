/*
 * Keeps the squad's followers; RitualManager adds freed captives to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SquadManager : MonoBehaviour
{
    public List<FollowerCapybara> Followers { get; } = new List<FollowerCapybara>();
}
