using DaikonForge.Tween;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A helper class for writing objects to a map generator.
/// </summary>
public sealed class skObjectWriter
{
    /// <summary>
    /// Creates an object writer target for the specified map generator.
    /// </summary>
    public skObjectWriter(
        Transform coinPrefab,
        Transform positiveFuelPrefab,
        Transform negativeFuelPrefab,
        Transform enemyPrefab,
        Transform barrelPrefab,
        tk2dSprite coinTemplate,
        tk2dSprite positiveFuelTemplate,
        tk2dSprite negativeFuelTemplate,
        tk2dSprite enemyTemplate)
    {
        // The prefabs are instantiated per object; the templates are handed to a skSyncedAnimator
        // so every copy shares one sprite's animation.
        this.coinPrefab = coinPrefab;
        this.positiveFuelPrefab = positiveFuelPrefab;
        this.negativeFuelPrefab = negativeFuelPrefab;
        this.enemyPrefab = enemyPrefab;
        this.barrelPrefab = barrelPrefab;
        _coinTemplate = coinTemplate;
        _positiveFuelTemplate = positiveFuelTemplate;
        _negativeFuelTemplate = negativeFuelTemplate;
        _enemyTemplate = enemyTemplate;
    }

    /// <summary>
    /// X of the most recent fuel boost written, through any of the positive fuel methods. Starts at
    /// 10 before any boost is added.
    /// </summary>
    public float lastPositiveFuel
    {
        get { return _lastPositiveFuel; }
    }
    
    /// <summary>
    /// Adds a coin at the given position.
    /// </summary>
    public void AddCoin(Vector3 position)
    {
        _AddObject(currentTransforms, coinPrefab, _coinTemplate, position);
    }
    
    /// <summary>
    /// Adds a transition coin to the scene.
    /// </summary>
    public void AddTransitionCoin(Vector3 position)
    {
        // Transition objects belong to the next segment, so the next Truncate keeps them instead
        // of destroying them.
        _AddObject(transitionTransforms, coinPrefab, _coinTemplate, position).gameObject.name =
            "Transition Coin";
    }
    
    /// <summary>
    /// Adds a transition fuel boost to the scene.
    /// </summary>
    public void AddTransitionPositiveFuel(Vector3 position)
    {
        _lastPositiveFuel = position.x;
        _AddObject(transitionTransforms, positiveFuelPrefab, _positiveFuelTemplate, position);
    }
    
    /// <summary>
    /// Adds a fuel boost at the given position.
    /// </summary>
    public void AddPositiveFuel(Vector3 position)
    {
        _lastPositiveFuel = position.x;
        _AddObject(currentTransforms, positiveFuelPrefab, _positiveFuelTemplate, position);
    }
    
    /// <summary>
    /// Adds a fuel penalty at the given position.
    /// </summary>
    public void AddNegativeFuel(Vector3 position)
    {
        _AddObject(currentTransforms, negativeFuelPrefab, _negativeFuelTemplate, position);
    }
    
    /// <summary>
    /// Adds an enemy at the given position.
    /// </summary>
    public void AddEnemy(Vector3 position)
    {
        _AddObject(currentTransforms, enemyPrefab, _enemyTemplate, position);
    }

    /// <summary>
    /// Adds a static barrel cannon with the specified rotation.
    /// </summary>
    public void AddBarrel(Vector3 position, Vector3 up)
    {
        // A null template means no skSyncedAnimator is added to barrels.
        Transform barrelTransform = _AddObject(currentTransforms, barrelPrefab, null, position);
        barrelTransform.transform.up = up;
    }

    /// <summary>
    /// The angles are in degrees. Initial is passed as skRotatingEnemy.proportion, the starting
    /// point between the two angles.
    /// </summary>
    public void AddBarrelRotating(Vector3 position, float initial, float startDegrees, float endDegrees, float speed)
    {
        Transform barrelTransform = _AddObject(currentTransforms, barrelPrefab, null, position);
        skRotatingEnemy rotateEnemy = barrelTransform.gameObject.AddComponent<skRotatingEnemy>();
        rotateEnemy.speed = speed;
        rotateEnemy.startAngle = startDegrees;
        rotateEnemy.endAngle = endDegrees;
        rotateEnemy.proportion = initial;
    }

    /// <summary>
    /// Adds a moving fuel penalty at the given initial position to its target, with the specified starting position and speed.
    /// </summary>
    public void AddNegativeFuelMoving(Vector3 position1, Vector3 position2, float startPosition, float speed)
    {
        // Created at zero so the prefab's own offset ends up in transform.position, which is then
        // added to both path ends.
        skMovingEnemy enemy = _AddObject(currentTransforms, negativeFuelPrefab, _negativeFuelTemplate, Vector3.zero).
            gameObject.AddComponent<skMovingEnemy>();
        enemy.position1 = position1 + enemy.transform.position;
        enemy.position2 = position2 + enemy.transform.position;
        enemy.proportion = startPosition;
        enemy.speed = speed;
    }

    /// <summary>
    /// Adds a fuel penalty that moves in a circle around the given center, with the specified starting position and speed.
    /// </summary>
    public void AddNegativeFuelOrbit(Vector3 center, float radius, float startPosition, float speed)
    {
        skOrbitEnemy enemy = _AddObject(currentTransforms, negativeFuelPrefab, _negativeFuelTemplate, Vector3.zero).
            gameObject.AddComponent<skOrbitEnemy>();
        enemy.center = center + enemy.transform.position;
        enemy.radius = radius;
        enemy.proportion = startPosition;
        enemy.speed = speed;
    }

    /// <summary>
    /// Adds a fuel boost that moves in a circle around the given center, with the specified starting position and speed.
    /// </summary>
    public void AddPositiveFuelOrbit(Vector3 center, float radius, float startPosition, float speed)
    {
        // The orbit center, not the spawn point, is recorded as the last boost position.
        _lastPositiveFuel = center.x;
        skOrbitEnemy enemy = _AddObject(currentTransforms, positiveFuelPrefab, _positiveFuelTemplate, Vector3.zero).
            gameObject.AddComponent<skOrbitEnemy>();
        enemy.center = center + enemy.transform.position;
        enemy.radius = radius;
        enemy.proportion = startPosition;
        enemy.speed = speed;
    }

    /// <summary>
    /// Adds a coin that moves in a circle around the given center, with the specified starting position and speed.
    /// </summary>
    public void AddCoinOrbiting(Vector3 center, float radius, float startPosition, float speed)
    {
        skOrbitEnemy enemy = _AddObject(currentTransforms, coinPrefab, _coinTemplate, Vector3.zero).
            gameObject.AddComponent<skOrbitEnemy>();
        enemy.center = center + enemy.transform.position;
        enemy.radius = radius;
        enemy.proportion = startPosition;
        enemy.speed = speed;
    }

    /// <summary>
    /// Adds an arbitrary object to the list of objects.
    /// </summary>
    public void AddOther(Transform transform)
    {
        // The caller creates the object; it is destroyed with the current segment on the next
        // Truncate.
        currentTransforms.Add(transform);
    }
    
    /// <summary>
    /// Truncates behind the current view. Removes all entries in the list and destroys respective GameObjects.
    /// </summary>
    public void Truncate()
    {
        // Entries can already be destroyed elsewhere, so the null check skips them before Destroy.
        foreach (Transform objectTransform in currentTransforms)
        {
            if (objectTransform != null)
                UnityEngine.Object.Destroy(objectTransform.gameObject);
        }
        currentTransforms.Clear();
        // The transition objects now become the current segment and are removed on the following
        // Truncate.
        currentTransforms.AddRange(transitionTransforms);
        transitionTransforms.Clear();
    }
    
    /// <summary>
    /// Internal routine for creating a prefab and adding it to a list.
    /// </summary>
    private Transform _AddObject(List<Transform> list, Transform prefab, tk2dSprite template, Vector3 position)
    {
        Transform transform = (Transform) UnityEngine.Object.Instantiate(prefab);
        if (template != null)
        {
            transform.gameObject.AddComponent<skSyncedAnimator>().template = template;
        }
        // Added rather than assigned, so any offset baked into the prefab's position is kept.
        transform.position += position;

        list.Add(transform);

        return transform;
    }

    /// <summary>
    /// The coin prefab.
    /// </summary>
    private readonly Transform coinPrefab;

    /// <summary>
    /// The fuel boost prefab.
    /// </summary>
    private readonly Transform positiveFuelPrefab;

    /// <summary>
    /// The fuel penalty prefab.
    /// </summary>
    private readonly Transform negativeFuelPrefab;

    /// <summary>
    /// The enemy prefab.
    /// </summary>
    private readonly Transform enemyPrefab;

    /// <summary>
    /// The barrel cannon prefab.
    /// </summary>
    private readonly Transform barrelPrefab;
    
    private readonly tk2dSprite _coinTemplate;
    private readonly tk2dSprite _positiveFuelTemplate;
    private readonly tk2dSprite _negativeFuelTemplate;
    private readonly tk2dSprite _enemyTemplate;

    /// <summary>
    /// Returns all objects belonging to the current segment.
    /// </summary>
    public IEnumerable<Transform> GetCurrentTransforms()
    {
        return currentTransforms;
    }

    /// <summary>
    /// List of all object transforms in the current segment.
    /// </summary>
    private List<Transform> currentTransforms = new List<Transform>();

    /// <summary>
    /// List of objects belonging to the transition to the new segment.
    /// </summary>
    private List<Transform> transitionTransforms = new List<Transform>();

    /// <summary>
    /// The last x position of a positive fuel object that was generated.
    /// </summary>
    private float _lastPositiveFuel = 10f;

}
