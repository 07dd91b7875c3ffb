/*
 * Builds a game from pin counts. newThrow adds the throw to the current frame, opening a new frame
 * when there is none or the last one is over, then appends it to the game-wide throw list and asks
 * every frame to try fixing its total. Frames read their bonus balls from that shared list, so
 * totalThrowNum is set from the list's count before the append. The display flag lets a caller
 * collect totals that are computed but not yet shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameScore
{
    private List<Throw> throws = new List<Throw>();
    public List<Frame> frames = new List<Frame>();

    public Frame lastFrame {
        get {
            return frames.Count > 0 ? frames[frames.Count - 1] : null;
        }
    }

    public int totalScore {
        get {
            return totalScoreToFrame(lastFrame);
        }
    }

    public int totalScoreSoFar {
        get {
            int totalSoFar = 0;
            foreach(Frame frame in frames){
                totalSoFar += frame.calculateTotalSoFar(throws);
            }
            return totalSoFar; 
        }
    }

    public int totalScoreToFrame(Frame frame){
        int total = 0;
        foreach(Frame f in frames){
            // Summing stops at the first frame whose total is not yet fixed, so later frames are
            // never counted past a gap.
            if (!f.isTotalCalculated) break;

            total += f.totalScore;

            if (f == frame) break;
        }
        return total;
    }

    public bool isGameDone {
        get {
            Frame f = lastFrame;
            return (f != null && f.isLastFrame && f.isFrameOver);
        }
    }

    public List<Frame> FramesWithTotalScoresCalculatedButNotShown() {
        List<Frame> framesToBeDisplayed = new List<Frame>();
        foreach(Frame frame in frames)
        {
            if (frame.isTotalCalculated && !frame.totalScoreDisplayed)
            {
                framesToBeDisplayed.Add(frame);
            }
        }
        return framesToBeDisplayed;
    }

    public Throw newThrow(int score)
    {
        Frame frame = lastFrame;

        if (frame == null || frame.isFrameOver) {
            frame = new Frame();
            frame.frameNum = frames.Count;
            frames.Add(frame);
            Debug.Log("Added frame");
        }

        Throw t = new Throw();
        t.throwScore = score;
        t.totalThrowNum = throws.Count;

        frame.AddThrow(t);

        throws.Add(t);

        foreach(Frame f in frames)
        {
            f.calculateTotal(throws);
        }
        return t;
    }
}
