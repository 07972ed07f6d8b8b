/*
 * Drives a leader point around the world origin at a constant speed and keeps a ring buffer of its
 * recent positions, so following droplets can trail it at even gaps along one shared circle.
 * customStart publishes the singleton, and newGame must run before the other methods because it
 * sizes the buffer and the slot array. newGame pre-runs two full laps so the buffer is full before
 * play. updatePosition then advances one step at a time, while followInCircle and removeFromCircle
 * claim and free follower slots.
 */
using System;
using UnityEngine;

public class InkDroppletCircleLeader : MonoBehaviour
{
	public InkDroppletSpawnHandler spawnHandler;

    /// <summary>
    /// Ring buffer of past leader positions, holding two laps of steps; addingIndexRecorders is the
    /// next slot to write, and recordersFilled marks that it has wrapped at least once.
    /// </summary>
    Vector3[] positionsPathRecorder;
    bool recordersFilled;
    int numberOfEntrysRecorders;
    int addingIndexRecorders;
    int incrementsPerCircle;
    int incrementsPerDropplet;
    int numberOfDropplets;
    int angleDirection = -1;
    InkDroppletScript[] followingDropplets;

    float radius;

    float incrementAngle;

    static InkDroppletCircleLeader instance;

    public int IncrementsPerDropplet
    {
        get
        {
            return incrementsPerDropplet;
        }
    }

    public static InkDroppletCircleLeader Instance
    {
        get
        {
            return instance;
        }
    }

    public void customStart()
    {
        instance = this;
    }

    public void newGame(int numberOfDropplets)
    {
        this.numberOfDropplets = numberOfDropplets;
        radius = 80.0f;
        if (numberOfDropplets == 2)
        {
            radius = 55.0f;
        }
        switch (numberOfDropplets)
        {
            case 2:
                radius = 55.0f;
                break;
            case 3:
                radius = 56.0f;
                break;
            case 4:
                radius = 57.5f;
                break;
            case 5:
                radius = 58.5f;
                break;
            case 6:
                radius = 60.3f;
                break;
            case 7:
                radius = 63.6f;
                break;
            case 8:
                radius = 65.0f;
                break;
            default:
                radius = 80.0f;
                break;
        }

        // This interpolation sets the final radius, e.g. 8 droplets give 55 + 25 * 8 / 21 ≈ 64.5.
        radius = Mathf.Lerp(55.0f, 80.0f, numberOfDropplets / (21.0f));
        // Random.Range(0, 2) yields 0 or 1, which maps to -1 or +1 for clockwise or
        // counter-clockwise travel.
        angleDirection = (int)((UnityEngine.Random.Range(0, 2) - 0.5f) * 2.0f);
        transform.position = new Vector3(0.0f, radius, 0.0f);
        // Degrees per second chosen so that the speed along the circle is 13500 / 180 = 75 units
        // per second at any radius, e.g. radius 80 gives about 53.7 degrees per second.
        incrementAngle = 13500.0f / (radius * Mathf.PI);
        incrementsPerCircle = (int)(360.0f / (incrementAngle * Time.fixedDeltaTime));
        // Rounds up so that each droplet gets a whole number of steps, then the lap is resized to
        // match, e.g. 301 steps with 4 droplets become 76 per droplet and 304 per lap.
        incrementsPerDropplet = (int)Mathf.Ceil(incrementsPerCircle / (float)numberOfDropplets);
        incrementsPerCircle = incrementsPerDropplet * numberOfDropplets;
        numberOfEntrysRecorders = 2 * incrementsPerCircle;
        positionsPathRecorder = new Vector3[numberOfEntrysRecorders];
        addingIndexRecorders = 0;
        recordersFilled = false;

        reset();
        // Runs exactly numberOfEntrysRecorders steps, so the buffer wraps to index 0 with
        // recordersFilled set.
        for (int i = 0; i < incrementsPerCircle * 2; ++i)
        {
            updatePosition();
        }
    }

    public void reset()
    {
        followingDropplets = new InkDroppletScript[numberOfDropplets];
    }

    /// <summary>
    /// Records the position before rotating, so the newest entry is one step behind the leader.
    /// </summary>
    public void updatePosition()
    {
        Vector3 pos = transform.position;

        positionsPathRecorder[addingIndexRecorders] = pos;

        transform.RotateAround(Vector3.zero, Vector3.forward, angleDirection * incrementAngle * Time.fixedDeltaTime);
        addingIndexRecorders++;

        if (addingIndexRecorders >= numberOfEntrysRecorders)
        {
            addingIndexRecorders = 0;
            recordersFilled = true;
        }

        //set circle for all child drioplets
        int recorderIndex = addingIndexRecorders;
        // Slot i trails by (i + 1) * incrementsPerDropplet entries. Before the first wrap, an
        // index that would go negative is clamped to the oldest entry, 0.
        for (int i = 0; i < followingDropplets.Length; ++i)
        {
            recorderIndex -= incrementsPerDropplet;
            if (recorderIndex < 0)
            {
                if(recordersFilled)
                {
                    recorderIndex += numberOfEntrysRecorders;
                }
                else
                {
                    recorderIndex = 0;
                }
            }

            if (followingDropplets[i] != null)
            {
                followingDropplets[i].followInCircle(positionsPathRecorder[recorderIndex]);
            }
        }
    }

    /// <summary>
    /// Slot search starts after the first occupied slot and falls back to the start of the array.
    /// If all slots are empty, the search begins at 1, so slot 1 is taken before slot 0. If all
    /// slots are full, the droplet gets no slot and is not moved.
    /// </summary>
    public void followInCircle(InkDroppletScript dropplet)
    {
        //search free placeholder in circle, starting after the placeholder that the first occupied element has
        int firstOccupiedPos = 0;
        //find first element, that is not null
        for (int i = 0; i < followingDropplets.Length; ++i)
        {
            if (followingDropplets[i] != null)
            {
                firstOccupiedPos = i;
                break;
            }
        }

        //if there is a placeholder free after that element set it accordingly, otherwise the for loop just ends
        bool dropplet_set = false;
        for (int i = firstOccupiedPos + 1; i < followingDropplets.Length; ++i)
        {
            if (followingDropplets[i] == null)
            {
                followingDropplets[i] = dropplet;
                dropplet_set = true;
                break;
            }
        }

        //is there is no free placeholder in the front do the other way around
        if (dropplet_set == false)
        {
            for (int i = 0; i < followingDropplets.Length; ++i)
            {
                if (followingDropplets[i] == null)
                {
                    followingDropplets[i] = dropplet;
                    dropplet_set = true;
                    break;
                }
            }
        }

        //set start position
        int recorderIndex = addingIndexRecorders;
        // Uses the same lag calculation as updatePosition so the droplet jumps straight to the
        // spot its slot will be fed next.
        for (int i = 0; i < followingDropplets.Length; ++i)
        {
            recorderIndex -= incrementsPerDropplet;
            if (recorderIndex < 0)
            {
                if (recordersFilled)
                {
                    recorderIndex += numberOfEntrysRecorders;
                }
                else
                {
                    recorderIndex = 0;
                }
            }

            if (followingDropplets[i] != null && followingDropplets[i] == dropplet)
            {
                followingDropplets[i].goToPositionInCircleImmediately(positionsPathRecorder[recorderIndex]);
                break;
            }
        }
    }

    /// <summary>
    /// Clears only the first matching slot, and does nothing if the droplet is not in the circle.
    /// </summary>
    public void removeFromCircle(InkDroppletScript dropplet)
    {
        for (int i = 0; i < followingDropplets.Length; ++i)
        {
            if (followingDropplets[i] == dropplet)
            {
                followingDropplets[i] = null;
                return;
            }
        }
    }
}
