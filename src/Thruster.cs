/*
 * Applies thrust to a ship from one module while that module's bound key is held. Update reads the
 * key each frame, and FixedUpdate turns it into a force on the parent rigidbody unless the static
 * Disabled flag is set. The same step switches the particle emitter, starts or fades the engine
 * sound, and ramps a light level that it reports to the ShipLight singleton under this component.
 * Start must run first, since it fills in the emitter, key, rotation and parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ShipModule))]
[AddComponentMenu("Ship/Thruster")]
/// <summary>
/// Gives a constant force upwards if it's parent is pressing the jetpack key
/// </summary>
public class Thruster : MonoBehaviour
{
    public float Strength = 50f;


    public ParticleEmitter emitter;
    public static bool Disabled;


    private GameObject Ship;
    private string KeyBinding = string.Empty;
    private Quaternion offsetRotation;
    private float Wakeup;
    private float Sleep;
    private float Light;
    private float StartVolume;
    private bool Fading;
    private bool pressing;

    void Start()
    {
        StartVolume = audio.volume;
        if (emitter == null)
        {
            Transform jet = transform.FindChild("Jet");
            if (jet != null)
            {
                emitter = jet.particleEmitter;
            }
        }

        ShipModule module = gameObject.GetComponent(typeof(ShipModule)) as ShipModule;

        // The key is taken from the ShipModule only when none has been set.
        if (KeyBinding == string.Empty)
        {
            this.KeyBinding = module.KeyBinding;
        }

        this.offsetRotation = module.OffsetRotation;

        // Sync the emitter with its rotation:
        emitter.transform.rotation *= offsetRotation;
        this.Ship = transform.parent.gameObject;
        if (Ship == this) throw new Exception("A thruster must be a child to another object");
    }

    void Update()
    {
        // The key is sampled every frame but used in the physics step, so FixedUpdate acts on the
        // most recent frame's state.
        pressing = Input.GetKey(KeyBinding);

    }

    void FixedUpdate()
    {
        if (Disabled)
        {
            return;
        }


        Vector3 force = CalcForce();
        AddForce(force);
    }

    /// <summary>
    /// This helper method calculates the thrust force.
    /// </summary>
    /// <returns>The thrust for this update.</returns>
    private Vector3 CalcForce()
    {

        if (pressing)
        {
            // The module's offset rotation turns local up before the result is mapped to world
            // space, so the force always has length Strength.
            return transform.TransformDirection(offsetRotation * Vector3.up * Strength);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Adds a force to the ship.
    /// </summary>
    /// <param name="force">Force</param>
    private void AddForce(Vector3 force)
    {

        if (emitter != null)
        {
            if (force.magnitude > 0.0f)
            {
                emitter.emit = true;

                // Start sound if not already playing
                if (!audio.isPlaying)
                {
                    audio.volume = StartVolume * Sound.SoundVolume;
                    audio.Play();
                }

                // Wakeup is the lerp factor and grows each step, so at 0.02 s per step it reaches
                // 1 after 50 steps and Light is then held at 1.
                Light = Mathf.Lerp(Light, 1.0f, Wakeup);
                Wakeup += Time.deltaTime;
                Sleep = 0.0f;
            }
            else
            {
                emitter.emit = false;

                // Fade sound if playing and not already fading
                if (audio.isPlaying && !Fading)
                {
                    // The Fading check stops a second fade coroutine from starting while one is
                    // still running.
                    StartCoroutine(FadeSound());
                }

                Light = Mathf.Lerp(Light, 0f, Sleep);
                Sleep += Time.deltaTime;
                Wakeup = 0f;
            }
            ShipLight.Instance.SetLight(this, Light);
        }

        // The force acts at the thruster's position on the parent body, so an off-centre thruster
        // also turns the ship.
        transform.parent.rigidbody.AddForceAtPosition(force, transform.position);
    }

    IEnumerator FadeSound()
    {
        Fading = true;
        yield return StartCoroutine(CoHelper.LerpMember(audio.volume, 0f, 0.1f, audio, "volume"));
        audio.Stop();
        Fading = false;
    }
}
