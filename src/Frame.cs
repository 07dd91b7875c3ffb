/*
 * Holds the throws of one bowling frame, marks each new throw as a strike or spare from the
 * frame's running pin count, and decides when the frame is over, with extra-ball rules when
 * frameNum is 9 or more. Totals are read from the game-wide throw list, using the first throw's
 * totalThrowNum as the start index. A total covers two throws, or three after a strike or spare,
 * so it can only be fixed once enough later throws exist. calculateTotal stores the result once
 * and ignores later calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class Frame
{
    public int frameNum { get; set; }

    public bool isLastFrame {
        get {
            // Frames are numbered from 0, so the tenth frame has frameNum 9.
            return frameNum >= 9;
        }
    }

    private List<Throw> throws = new List<Throw>();

    public int throwsCount {
        get {
            return throws.Count;
        }
    }

    public bool isFrameOver
    {
        get
        {
            if (throws.Count < 1) return false;
            Debug.Log("Throws " + throws.Count);

            Throw firstThrow = throws[0];
      
            if(throws.Count == 1){
                // A first-ball strike ends a normal frame, but in the last frame two more balls
                // follow.
                if (firstThrow.isStrike) return !isLastFrame; //not over for the last frame
                return false;   //continues when 1 throw
            }

            Throw secondThrow = throws[1];

            if (!isLastFrame)return true;
            //last frame rules ..

            //2 throws
            if(throws.Count == 2){
                if (secondThrow.isSpare || secondThrow.isStrike ||
                    firstThrow.isStrike) return false;   //continues after a spare or a strike
                return true; //finished
            }


            // A third throw always ends the last frame.
            return true;
        }
    }

    public bool isTotalCalculated { get; set; }

    Throw firstThrow
    {
        get
        {
            return throws.Count > 0 ? throws[0] : null;
        }
    }

    Throw secondThrow
    {
        get
        {
            return throws.Count > 1 ? throws[1] : null;
        }
    }

    public bool canCalculateTotal(List<Throw> allThrows){ 
        if (!isFrameOver) return false;
        if (throws.Count == 0) return false;

        int numOfThrows = 2;
        if (firstThrow.isStrike ||
            throws.Count > 1 && secondThrow.isSpare) numOfThrows = 3;   

        // For example, a strike whose first throw has totalThrowNum 4 needs throws 4, 5 and 6, so
        // allThrows must hold at least 7.
        return allThrows.Count >= firstThrow.totalThrowNum + numOfThrows;
    }

    public int totalScore { get; set; }
    public bool totalScoreDisplayed { get; set; }

    public int calculateTotalSoFar(List<Throw> allThrows){
        int numOfThrows = 2;
        if(firstThrow.isStrike || 
           throws.Count > 1 && secondThrow.isSpare)numOfThrows = 3;  
        
        int score = 0;
        for (int index = 0; index < numOfThrows; index++)
        {
            int i = firstThrow.totalThrowNum + index;
            // Unlike calculateTotal, this stops at the end of the list, giving a partial total for
            // frames still waiting on bonus balls.
            if (i >= allThrows.Count) break;
            score += allThrows[i].throwScore;
        }

        return score;
    }

    //calculate total score AFTER throw
    public void calculateTotal(List<Throw> allThrows){        
        if (!canCalculateTotal(allThrows)||isTotalCalculated) return;

        int numOfThrows = 2;
        if (firstThrow.isStrike ||
            throws.Count > 1 && secondThrow.isSpare) numOfThrows = 3;

        int score = 0;
        for (int index = 0; index < numOfThrows; index++)
        {
            score += allThrows[firstThrow.totalThrowNum + index].throwScore;
        }

        totalScore = score;
        isTotalCalculated = true;
    }

    public int totalScoreSoFar {
        get {
            int score = 0;
            foreach(Throw t in throws){
                score += t.throwScore;
            }
            return score;
        }
    }

    public void AddThrow(Throw t){
        t.frameNum = frameNum;
        // frameScore is the frame's pins including this throw; for example, 3 then 7 gives 10 on
        // throwNum 1, which falls through to the spare branch.
        t.frameScore = totalScoreSoFar + t.throwScore;
        t.throwNum = throws.Count;

        if (t.frameScore >= 10) {
            // For example, 0 then 10 is marked a spare, not a strike.
            if (t.throwScore >= 10 && t.throwNum == 1 && firstThrow.throwScore == 0) {//all pins on the second throw
                t.isSpare = true;
            } else if (t.throwNum == 2 && !secondThrow.isStrike && !secondThrow.isSpare) {//tenth frame: the third ball at the pins left after a strike
                t.isSpare = secondThrow.throwScore + t.throwScore >= 10;
            } else if (t.throwScore >= 10) {//this throw is a total strike
                t.isStrike = true;
            } else if (t.throwNum == 1 && !firstThrow.isStrike) {//spare
                t.isSpare = true;
            }
        }

        throws.Add(t);
    }
}
