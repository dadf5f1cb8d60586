/*
 * Serializable data for aiming weapons with IK. A named pose stores a local position and rotation
 * for each anchor. Each anchor pairs a transform with an Anima2D limb solver, and a weapon unit
 * links a name to a prefab and a pose name.
 */
using System;
using System.Collections.Generic;
using Anima2D;
using UnityEngine;


namespace BraneNor.WeaponIK
{
    [Serializable]
    public class IKAnchorsPose
    {
        public List<IKAnchorConfiguration> configuration;
        
        /// <summary>
        /// Poses are looked up by this name, and the first pose with a matching name wins.
        /// </summary>
        public string poseName = "default";
    }

    [Serializable]
    public class IKAnchorConfiguration
    {
        public IKAnchor anchor;
        public Vector3 localPosition;
        public Quaternion localRotation;
    }

    [Serializable]
    public class IKAnchor
    {
        public Transform transform;
        public IkLimb2D ikLimb2D;
    }

    [Serializable]
    public class WeaponIKTarget
    {
        public Transform target;
        public Vector3 rotationOffset;
        public float followSpeed;
    }
    
    [Serializable]
    public class WeaponUnit
    {
        public string weaponName;
        public Transform weaponPrefab;
        public string weaponIKPose;
    }
}
