/*
 * Declares delegate types for parameterless game actions, limb collision reports and UI pointer
 * events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public delegate void GameAction();

public delegate void LimbCollisionEvent(Collision collision, StickmanPhysicsLimb limb, LimbCollisionDamage damageInfo);
public delegate void PointerEventAction(PointerEventData eventData);
