/*
 * Plays a fixed timeline for a pooled old man: it spawns him, switches between exercise animations
 * with occasional shouts, despawns him, repeats this for a second session, then destroys itself.
 * Awake fills a queue of actions keyed by game time. CheckTime, polled every 2 seconds from Start,
 * runs every action whose time has been reached. Once the queue is empty, polling stops and the
 * controller's object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class OldManController : MonoBehaviour
{
    /// <summary>
    /// Chat keys that Shout picks from at random.
    /// </summary>
    string[] Shouts = new[] {"m_oldman_a", "m_oldman_b", "m_oldman_c", "m_oldman_d", "m_oldman_e"};

    private Transform _oldMan;
    private Animator _animator;

    void Awake()
    {
        // Times must stay in ascending order, because CheckTime only looks at the head of the
        // queue.
        this._queue = new Queue<TimelineAction>(new[]
        {
            new TimelineAction(930, () =>
            {
                this.Spawn();
                this.SetAnimation("old_man_idle");
            }),
            new TimelineAction(940, () =>
            {
                this.SetAnimation("old_man_exercise1");
                this.Shout();
            }),
            new TimelineAction(1000, () =>
            {
                this.SetAnimation("old_man_exercise2");
                this.Shout();
            }),
            new TimelineAction(1020, () =>
            {
                this.SetAnimation("old_man_idle");
            }),
            new TimelineAction(1030, () =>
            {
                this.Despawn();
            }),
            new TimelineAction(1400, () =>
            {
                this.Spawn();
                this.SetAnimation("old_man_idle");
            }),
            new TimelineAction(1410, () =>
            {
                this.SetAnimation("old_man_exercise1");
                this.Shout();
            }),
            new TimelineAction(1430, () =>
            {
                this.SetAnimation("old_man_exercise2");
                this.Shout();
            }),
            new TimelineAction(1450, () =>
            {
                this.SetAnimation("old_man_idle");
            }),
            new TimelineAction(1500, () =>
            {
                this.Despawn();
            })
        });
    }

    void Start()
    {
        // The first check runs at once, then every 2 seconds.
        this.InvokeRepeating("CheckTime", 0.0f, 2.0f);
    }

    void Spawn()
    {
        this._oldMan = PoolManager.Pools["People"].Spawn("oldman");

        // On failure the controller removes itself; clearing the queue also ends the CheckTime
        // loop that called Spawn, which then finds the queue empty and cancels polling.
        if (this._oldMan == null)
        {
            Debug.LogWarning("[Old Man Controller] Old man prefab not found");
            GameObject.Destroy(this.gameObject);
            this._queue.Clear();
            return;
        }

        this._oldMan.position = this.transform.position;
        this._animator = this._oldMan.gameObject.GetComponent<Animator>();
    }

    void Despawn()
    {
        PoolManager.Pools["People"].Despawn(this._oldMan);
    }

    void Shout()
    {
        var cameraViewportLeft = Game.Instance.gameCamera.viewportLeft;
        var cameraViewportRight = Game.Instance.gameCamera.viewportRight;

        // His x as a fraction across the camera view: with edges at 0 and 100, x = 50 gives 0.5
        // and he shouts, while x = 10 gives 0.1 and he stays quiet.
        var viewportX = (_oldMan.position.x-cameraViewportLeft)/(cameraViewportRight-cameraViewportLeft);
        if (viewportX >= 0.2f && viewportX <= 0.8f)
        {
            var shout = Shouts.RandomElement();
            Game.Instance.conversations.Chat(this._oldMan.gameObject, shout);
        }
    }

    void SetAnimation(string name)
    {
        // The animator is only set by Spawn, so calls before that do nothing.
        if (this._animator != null) this._animator.Play(name);
    }

    private Queue<TimelineAction> _queue;

    void CheckTime()
    {
        // While processing is off, actions are held back, not dropped.
        if (!Globals.ProcessingEnabled) return;

        var time = Game.CurrentGameTime();

        // Every due action runs in order within one call, so a jump in game time catches up
        // several steps at once.
        while (_queue.Count > 0 && time >= this._queue.Peek().Time)
        {
            var action = this._queue.Dequeue();
            action.Action();
        }

        if (_queue.Count == 0)
        {
            this.CancelInvoke();
            GameObject.Destroy(this.gameObject);
        }
    }

    private class TimelineAction
    {
        public int Time { get; private set; }
        public Action Action { get; private set; }

        public TimelineAction(int time, Action action)
        {
            Time = time;
            Action = action;
        }
    } 
}
