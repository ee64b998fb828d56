/*
 * Picks the next guess of Util.NUM_COUNT numbers for a computer player by working through the five
 * InputStep stages in enum order. SelectNum runs the current stage's CalculateNumStep method.
 * Stages 1 to 4 first read the result of the latest returned guess through mgrMas.GetResult and
 * may finish the stage with NextStep, then hand the same call on to the next stage's method.
 * AIInputStepData keeps one record per stage: its guesses, one saved number, and a finish
 * condition that an earlier stage can preset. totalInputList and currentTotalRemainNums carry over
 * between stages, and InitStep resets the per-stage fields.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Record for one InputStep: the guesses made in it, an optional saved number (num of -1 means
/// none), and the array that ended the stage.
/// </summary>
public class AIInputStepData
{
    private AILogic.InputStep mInputStep;
    private AILogic.InputNum mSavedInputNum;
    private List<int[]> mStepInputNumList;
    /// <summary>
    /// Stays null until SetStepCondition runs, so a null value means the stage has not been
    /// finished or preset.
    /// </summary>
    private int[] mStepConditionNum;
    public AIInputStepData(AILogic.InputStep step)
    {
        mInputStep = step;
        mStepInputNumList = new List<int[]>();
        mSavedInputNum = new AILogic.InputNum();
        // -1 is the "nothing saved" marker that HasSaveInputNum tests for.
        mSavedInputNum.num = -1;
    }
    public void SetSaveInputNum(AILogic.InputNum n)
    {
        // InputNum is a struct, so this stores a copy; later changes to the caller's tempSaveNum
        // do not reach the stored value.
        mSavedInputNum = n;
    }
    public bool HasSaveInputNum()
    {
        if (mSavedInputNum.num == -1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    public AILogic.InputNum GetSavedInputNum()
    {
        return mSavedInputNum;
    }
  
    public AILogic.InputStep GetInputStep()
    {
        return mInputStep;
    }
    public void SetInputNum(int[] nums)
    {
        mStepInputNumList.Add(nums);
    }
    public List<int[]> GetCurrentStepInputNumList()
    {
        return mStepInputNumList;
    }
    /// <summary>
    /// Requires at least one guess stored with SetInputNum; an empty list makes the index -1 and
    /// throws.
    /// </summary>
    public int[] GetLastInputNums()
    {
        return mStepInputNumList[mStepInputNumList.Count - 1];
    }
    /// <summary>
    /// Copies the first NUM_COUNT entries so the stored condition does not share the caller's
    /// array; a shorter array throws.
    /// </summary>
    public void SetStepCondition(int[] nums)
    {
        mStepConditionNum = new int[Util.NUM_COUNT];
        for (int i = 0; i < Util.NUM_COUNT; i++)
        {
            mStepConditionNum[i] = nums[i];
        }
    }
    /// <summary>
    /// Returns true once a condition is set, either by NextStep at the end of the stage or ahead of
    /// time by SaveNextStepConditionAndFindContinually from an earlier stage.
    /// </summary>
    public bool IsFinishThisStep()
    {
        if (mStepConditionNum == null)
        {
            return false;
        }
        return true;
    }
    public int[] GetFinishStepCondition()
    {
        return mStepConditionNum;
    }
}
public class AILogic
{
    /// <summary>
    /// num is -1 when unset; type is only assigned in FindCompareNums during stage 1.
    /// </summary>
    public struct InputNum
    {
        public int num;
        public NumResultType type;
    }

    /// <summary>
    /// NextStep advances with currentInputStep++, so these values must stay consecutive and in play
    /// order.
    /// </summary>
    public enum InputStep
    {
        STEP_1_THREE_OUT = 0,
        STEP_2_TWO_NUM = 1,
        STEP_3_THREE_OUT = 2,
        STEP_4_THREE_NUM = 3,
        STEP_5_THREE_HR = 4,
    }
    private GameManagerMaster mgrMas;
    private Dictionary<InputStep, AIInputStepData> inputStepDataDic;
    /// <summary>
    /// Every guess returned and recorded by any stage, in order; the last entry is the one whose
    /// result is checked next.
    /// </summary>
    private List<int[]> totalInputList;       // info step : play order list
    /// <summary>
    /// Candidate numbers that carry over between stages; NextStep removes from it, or replaces it
    /// after stage 4 or when a stage jumps to stage 5.
    /// </summary>
    private List<int> currentTotalRemainNums;       // 전체 숫자 리스트
    /// <summary>
    /// Per-stage copy of currentTotalRemainNums, rebuilt by InitStep, that a stage draws from and
    /// removes from.
    /// </summary>
    private List<int> currentStepRemainNums;        // 임시 숫자 리스트
    /// <summary>
    /// Base guess that a stage edits one position at a time; an entry of -1 at index 0 means it has
    /// not been chosen yet.
    /// </summary>
    private int[] currentCompareNums;
    private InputStep currentInputStep;
    private InputNum tempSaveNum;
    /// <summary>
    /// Counts the edits or attempts in the current stage; it starts at -1, so the first increment
    /// gives 0.
    /// </summary>
    private int currentFindNumsIndex;

    /// <summary>
    /// These start at -1 and are filled on first use. Nothing in this class sets them back, so each
    /// is chosen once per AILogic instance.
    /// </summary>
    private int inputStrategyStep_2;
    private int inputStrategyStep_3;
    private int inputStrategyStep_4;
    private int finishCntStep_5;

    /// <summary>
    /// False right after InitStep, so a stage's first call does not judge a guess made in an
    /// earlier stage.
    /// </summary>
    private bool isStepStart;

    public AILogic(GameManagerMaster mas)
    {
        mgrMas = mas;
        totalInputList = new List<int[]>();
        inputStepDataDic = new Dictionary<InputStep, AIInputStepData>();
        currentInputStep = InputStep.STEP_1_THREE_OUT;

        currentTotalRemainNums = new List<int>();
        inputStrategyStep_2 = -1;
        inputStrategyStep_3 = -1;
        inputStrategyStep_4 = -1;
        finishCntStep_5 = -1;

        // Candidates start as 0 through TOTAL_NUM_COUNT - 1.
        for (int i = 0; i < Util.TOTAL_NUM_COUNT; i++)
        {
            currentTotalRemainNums.Add(i);
        }

        InitStep();
    }
    /// <summary>
    /// Resets everything that belongs to one stage. currentStepRemainNums is copied from the
    /// current total list, so any removals made before this call carry forward.
    /// </summary>
    private void InitStep()
    {
        currentStepRemainNums = new List<int>();
        tempSaveNum = new InputNum();
        tempSaveNum.num = -1;
        currentFindNumsIndex = -1;
        isStepStart = false;
        currentCompareNums = new int[Util.NUM_COUNT];
        for (int i = 0; i < Util.NUM_COUNT; i++)
        {
            currentCompareNums[i] = -1;
        }
        for (int i = 0; i < currentTotalRemainNums.Count; i++)
        {
            currentStepRemainNums.Add(currentTotalRemainNums[i]);
        }
    }
    /// <summary>
    /// A stage method can finish its stage and call the next stage's method, so the returned guess
    /// may come from a later stage than currentInputStep showed on entry.
    /// </summary>
    public int[] SelectNum()
    {
        int[] inputNums = new int[Util.NUM_COUNT];
        switch (currentInputStep)
        {
            case InputStep.STEP_1_THREE_OUT:
                inputNums = CalculateNumStep_1();
                break;
            case InputStep.STEP_2_TWO_NUM:
                inputNums = CalculateNumStep_2();
                break;
            case InputStep.STEP_3_THREE_OUT:
                inputNums = CalculateNumStep_3();
                break;
            case InputStep.STEP_4_THREE_NUM:
                inputNums = CalculateNumStep_4();
                break;
            case InputStep.STEP_5_THREE_HR:
                inputNums = CalculateNumStep_5();
                break;
        }
        return inputNums;
    }
    private void SetStep(InputStep step)
    {
        currentInputStep = step;
    }
    /// <summary>
    /// Saves the compare number at the current index as the stage's saved number and removes the
    /// stage's last guess from the total candidates.
    /// </summary>
    private void SaveInputNumStep_1(AIInputStepData stepData)
    {
        List<int[]> inputs = stepData.GetCurrentStepInputNumList();
        tempSaveNum.num = currentCompareNums[currentFindNumsIndex];
        stepData.SetSaveInputNum(tempSaveNum);
        RemoveNumInList(inputs[inputs.Count - 1], currentTotalRemainNums);
    }
    private void MakeNewTotalRemainList(int[] nums)
    {
        currentTotalRemainNums = new List<int>();
        foreach(int num in nums)
        {
            currentTotalRemainNums.Add(num);
        }
    }
    /// <summary>
    /// Ends the current stage with nums as its condition. The order matters: tempSaveNum is stored
    /// before InitStep replaces it, and the step is incremented before InitStep, which copies the
    /// updated totals.
    /// </summary>
    private void NextStep(AIInputStepData stepData, int[] nums)
    {
        if(currentInputStep == InputStep.STEP_4_THREE_NUM)
        {
            // After stage 4 the candidate set becomes exactly the finishing guess; after every
            // other stage those numbers are removed instead.
            MakeNewTotalRemainList(nums);
        }
        else
        {
            RemoveNumInList(nums, currentTotalRemainNums);
        }
        if(currentInputStep == InputStep.STEP_3_THREE_OUT)
        {
            // After stage 3 the saved number is the last candidate still left, for example 8 if
            // the totals are {5, 8} after removal.
            tempSaveNum.num = currentTotalRemainNums[currentTotalRemainNums.Count-1];
        }
        stepData.SetSaveInputNum(tempSaveNum);
        stepData.SetStepCondition(nums);
        currentInputStep++;
        SetStep(currentInputStep);
        InitStep();
    }
    /// <summary>
    /// Stage 1 tries random guesses from the stage pool and reacts to the GetTotalOu value of the
    /// last one: 3 finishes the stage, 0 jumps to stage 5, and 1 presets stage 2's condition.
    /// </summary>
    private int[] CalculateNumStep_1()
    {
        int[] inputNums = new int[Util.NUM_COUNT];
        if(!inputStepDataDic.ContainsKey(currentInputStep))
        {
            AIInputStepData data = new AIInputStepData(currentInputStep);
            inputStepDataDic.Add(currentInputStep, data);
        }

        AIInputStepData stepData = inputStepDataDic[currentInputStep];
        // Needs at least one recorded guess and a guess already made in this stage before any
        // result is judged.
        if(totalInputList.Count -1 >= 0 && isStepStart)
        {
            GameResultData r = mgrMas.GetResult(totalInputList[totalInputList.Count - 1]);
            {
                if (r.GetTotalOu() == 3)
                {
                    if (currentFindNumsIndex >= 0)
                    {
                        tempSaveNum.num = currentCompareNums[currentFindNumsIndex];
                    }
                    // The last stage-1 guess becomes the condition, and stage 2 produces this
                    // call's guess.
                    NextStep(stepData, stepData.GetLastInputNums());
                    inputNums = CalculateNumStep_2();
                    return inputNums;
                }
                else if (r.GetTotalOu() == 0)
                {
                    // The last guess's numbers become the whole candidate set before the jump to
                    // stage 5.
                    MakeNewTotalRemainList(totalInputList[totalInputList.Count - 1]);
                    SetStep(InputStep.STEP_5_THREE_HR);
                    InitStep();
                    inputNums = CalculateNumStep_5();
                    return inputNums;
                }
                else if(r.GetTotalOu() == 1)
                {
                    // Stage 1 keeps guessing; stage 2 sees the preset condition on its first call
                    // and finishes at once.
                    SaveNextStepConditionAndFindContinually(InputStep.STEP_2_TWO_NUM);
                }
            }
        }
        isStepStart = true;
        // With one number left in the pool, it is placed into each position of the compare guess
        // in turn instead of drawing randomly.
        if(currentStepRemainNums.Count == 1)
        {
            currentFindNumsIndex += 1;
            if (!HasCompareNums())
            {
                currentCompareNums = FindCompareNums();
            }
            for (int i = 0; i < inputNums.Length; i++)
            {
                inputNums[i] = currentCompareNums[i];
            }

            // For example, compare {1, 2, 3} with 9 left gives {9, 2, 3}, then {1, 9, 3}, then {1,
            // 2, 9}.
            inputNums[currentFindNumsIndex] = currentStepRemainNums[0];
            // The third placement is not returned; it ends the stage, and stage 2 supplies the
            // guess.
            if (currentFindNumsIndex == 2)
            {
                tempSaveNum.num = currentCompareNums[currentFindNumsIndex];
                NextStep(stepData,inputNums);
                inputNums = CalculateNumStep_2();
                return inputNums;
            }
        }
        else
        {
            // The picked numbers are removed from the pool so later random picks in this stage do
            // not repeat them.
            inputNums = GameUtil.SelectRandomNum(currentStepRemainNums);
            RemoveNumInList(inputNums, currentStepRemainNums);
        }
        totalInputList.Add(inputNums);
        stepData.SetInputNum(inputNums);
        return inputNums;
    }

    /// <summary>
    /// InitStep fills the compare array with -1, so only index 0 is checked.
    /// </summary>
    private bool HasCompareNums()
    {
        if (currentCompareNums[0] == -1)
            return false;
        return true;
    }
    /// <summary>
    /// Creates the target stage's record if needed and stores the latest returned guess as its
    /// finish condition.
    /// </summary>
    private void SaveNextStepConditionAndFindContinually(InputStep step)
    {
        if(!inputStepDataDic.ContainsKey(step))
        {
            AIInputStepData stepData = new AIInputStepData(step);
            inputStepDataDic.Add(step, stepData);
        }
        int[] input = totalInputList[totalInputList.Count - 1];
        inputStepDataDic[step].SetStepCondition(input);
    }
    /// <summary>
    /// Chooses the base guess that a stage edits, based on the current stage. Any stage not listed
    /// returns an array of zeros.
    /// </summary>
    private int[] FindCompareNums()
    {
        int[] findNums = new int[Util.NUM_COUNT];
        List<int[]> lastFindList = new List<int[]>();
        switch (currentInputStep) {
            case (InputStep.STEP_1_THREE_OUT):
                lastFindList = inputStepDataDic[InputStep.STEP_1_THREE_OUT].GetCurrentStepInputNumList();
                // Uses stage 1's first guess; its hit or HR result is stored in tempSaveNum.type.
                findNums = lastFindList[0];
                // Result of the compare triple picked here; the result type is recorded with the
                // step-1 saved digit.
                GameResultData r = mgrMas.GetResult(findNums);
                if(r.GetTotalHit() == 1)
                {
                    tempSaveNum.type = NumResultType.HIT;
                }
                else if (r.GetTotalHr() == 1)
                {
                    tempSaveNum.type = NumResultType.HR;
                }
                break;
            case (InputStep.STEP_2_TWO_NUM):
                AIInputStepData stepData = inputStepDataDic[InputStep.STEP_1_THREE_OUT];
                if (stepData.HasSaveInputNum())
                {
                    lastFindList = inputStepDataDic[InputStep.STEP_1_THREE_OUT].GetCurrentStepInputNumList();
                    // Requires at least two stage-1 guesses.
                    findNums = lastFindList[1];
                }
                else
                {
                    lastFindList = inputStepDataDic[InputStep.STEP_2_TWO_NUM].GetCurrentStepInputNumList();
                    findNums = lastFindList[0];
                }
                break;
            case (InputStep.STEP_3_THREE_OUT):
                lastFindList = inputStepDataDic[InputStep.STEP_2_TWO_NUM].GetCurrentStepInputNumList();
                findNums = lastFindList[0];
                break;
        }
        return findNums;
    }
    /// <summary>
    /// Stage 2 checks a preset condition first, then the last result: 3 presets stage 3, 0 jumps to
    /// stage 5, and 1 finishes into stage 3. After that it guesses with a strategy chosen once.
    /// </summary>
    private int[] CalculateNumStep_2()
    {
        int[] inputNums = new int[Util.NUM_COUNT];
        if (!inputStepDataDic.ContainsKey(currentInputStep))
        {
            AIInputStepData data = new AIInputStepData(currentInputStep);
            inputStepDataDic.Add(currentInputStep, data);
        }

        AIInputStepData stepData = inputStepDataDic[currentInputStep];
        // The condition was set by stage 1's GetTotalOu == 1 case, so the stage ends with that
        // guess.
        if(stepData.IsFinishThisStep())
        {
            NextStep(stepData, stepData.GetFinishStepCondition());
            inputNums = CalculateNumStep_3();
            return inputNums;
        }
        if (totalInputList.Count - 1 >= 0 && isStepStart)
        {
            GameResultData r = mgrMas.GetResult(totalInputList[totalInputList.Count - 1]);
            {
                if (r.GetTotalOu() == 3)
                {
                    SaveNextStepConditionAndFindContinually(InputStep.STEP_3_THREE_OUT);

                }
                else if (r.GetTotalOu() == 0)
                {
                    MakeNewTotalRemainList(totalInputList[totalInputList.Count - 1]);
                    SetStep(InputStep.STEP_5_THREE_HR);
                    InitStep();
                    inputNums = CalculateNumStep_5();
                    return inputNums;
                }
                else if(r.GetTotalOu() == 1)
                {
                    NextStep(stepData, stepData.GetLastInputNums());
                    inputNums = CalculateNumStep_3();
                    return inputNums;
                }
            }
        }
        isStepStart = true;
        if (inputStrategyStep_2 < 0)
        {
            SetStrategyStep_2();
        }
        // Strategy 0 pairs compare numbers with stage 1's saved number; the second pairing is not
        // returned but ends the stage.
        if (inputStrategyStep_2 == 0)
        {
            currentFindNumsIndex += 1;
            if (!HasCompareNums())
            {
                currentCompareNums = FindCompareNums();
            }

            inputNums = MakeNumStep_2_Strategy_1();
            if (currentFindNumsIndex == 1)
            {
                NextStep(stepData,inputNums);
                inputNums = CalculateNumStep_3();
                return inputNums;
            }
        }
        else if (inputStrategyStep_2 == 1)
        {
            currentFindNumsIndex += 1;
            // Strategy 1 returns two guesses and then hands over to stage 5 without changing the
            // total candidates.
            inputNums = MakeNumStep_2_Strategy_2();
            if (currentFindNumsIndex == 2)
            {
                SetStep(InputStep.STEP_5_THREE_HR);
                InitStep();
                inputNums = CalculateNumStep_5();
                return inputNums;
            }
        }
        else if(inputStrategyStep_2 == 2)
        {
            // Strategy 2 draws randomly until one number is left, then places it into the compare
            // guess as stage 1 does.
            if (currentStepRemainNums.Count == 1)
            {
                // The remaining single number becomes stage 2's saved number when NextStep stores
                // tempSaveNum.
                if(!stepData.HasSaveInputNum())
                {
                    tempSaveNum.num = currentStepRemainNums[0];
                }
                currentFindNumsIndex += 1;
                if (!HasCompareNums())
                {
                    currentCompareNums = FindCompareNums();
                }
                inputNums = MakeNumStep_2_Strategy_3();
                if (currentFindNumsIndex == 1)
                {
                    NextStep(stepData,inputNums);
                    inputNums = CalculateNumStep_3();
                    return inputNums;
                }
            }
            else
            {
                inputNums = GameUtil.SelectRandomNum(currentStepRemainNums);
                RemoveNumInList(inputNums, currentStepRemainNums);
            }
        }
        totalInputList.Add(inputNums);
        stepData.SetInputNum(inputNums);
        return inputNums;
    }
    /// <summary>
    /// With compare {1, 2, 3} and remaining number 7, index 0 gives {1, 2, 7} and index 1 gives {7,
    /// 2, 3}.
    /// </summary>
    private int[] MakeNumStep_2_Strategy_3()
    {
        int[] input = new int[Util.NUM_COUNT];
        for (int i = 0; i < input.Length; i++)
        {
            input[i] = currentCompareNums[i];
        }
        if (currentFindNumsIndex == 0)
        {
            input[2] = currentStepRemainNums[0];
        }
        else if (currentFindNumsIndex == 1)
        {
            input[0] = currentStepRemainNums[0];
        }
        return input;
    }
    /// <summary>
    /// Places stage 1's saved number first and fills the rest with two random pool numbers,
    /// removing each from the pool so they differ.
    /// </summary>
    private int[] MakeNumStep_2_Strategy_2()
    {
        int[] input = new int[Util.NUM_COUNT];
        AIInputStepData stepData = inputStepDataDic[InputStep.STEP_1_THREE_OUT];
        int tempNum = stepData.GetSavedInputNum().num;
        if (currentStepRemainNums.Contains(tempNum))
        {
            currentStepRemainNums.Remove(tempNum);
        }
        input[0] = tempNum;
        input[1] = GameUtil.SelectRandomOneNum(currentStepRemainNums);
        currentStepRemainNums.Remove(input[1]);
        input[2] = GameUtil.SelectRandomOneNum(currentStepRemainNums);
        currentStepRemainNums.Remove(input[2]);
        return input;
    }
    /// <summary>
    /// With compare {1, 2, 3} and saved number 5, index 0 gives {1, 2, 5} and any later index gives
    /// {2, 3, 5}.
    /// </summary>
    private int[] MakeNumStep_2_Strategy_1()
    {
        int[] input = new int[Util.NUM_COUNT];
        int tempNum = inputStepDataDic[InputStep.STEP_1_THREE_OUT].GetSavedInputNum().num;
        if(currentFindNumsIndex == 0)
        {
            input[0] = currentCompareNums[0];
            input[1] = currentCompareNums[1];
            input[2] = tempNum;
        }
        else
        {
            input[0] = currentCompareNums[1];
            input[1] = currentCompareNums[2];
            input[2] = tempNum;
        }
        return input;
    }
    private void SetStrategyStep_2()
    {
        if (inputStepDataDic[InputStep.STEP_1_THREE_OUT].HasSaveInputNum())
        {
            // The integer overload of Random.Range excludes its maximum, so this picks 0 or 1 with
            // equal chance.
            inputStrategyStep_2 = Random.Range(0, 2);
        }
        else
        {
            inputStrategyStep_2 = 2;
        }
    }
    /// <summary>
    /// Stage 3 checks a preset condition, then finishes on a GetTotalOu of 3 from its last guess.
    /// Otherwise it builds guesses with a strategy chosen once.
    /// </summary>
    private int[] CalculateNumStep_3()
    {
        int[] inputNums = new int[Util.NUM_COUNT];
        if (!inputStepDataDic.ContainsKey(currentInputStep))
        {
            AIInputStepData data = new AIInputStepData(currentInputStep);
            inputStepDataDic.Add(currentInputStep, data);
        }
        AIInputStepData stepData = inputStepDataDic[currentInputStep];
        if (stepData.IsFinishThisStep())
        {
            NextStep(stepData, stepData.GetFinishStepCondition());
            inputNums = CalculateNumStep_4();
            return inputNums;
        }
        if (totalInputList.Count - 1 >= 0 && isStepStart)
        {
            GameResultData r = mgrMas.GetResult(totalInputList[totalInputList.Count - 1]);
            {
                if (r.GetTotalOu() == 3)
                {
                    NextStep(stepData, stepData.GetLastInputNums());
                    inputNums = CalculateNumStep_4();
                    return inputNums;
                }
            }
        }
        isStepStart = true;
        if (inputStrategyStep_3 < 0)      
        {
            SetStrategyStep_3();
        }
        // Incremented before the strategy branch, so the first guess in this stage uses index 0.
        currentFindNumsIndex += 1;
        if (inputStrategyStep_3 == 0)
        {
            if (!HasCompareNums())
            {
                currentCompareNums = FindCompareNums();
            }
            inputNums = MakeNumStep_3_Strategy_1();
            if (currentFindNumsIndex == 1)
            {
                NextStep(stepData, inputNums);
                inputNums = CalculateNumStep_4();
                return inputNums;
            }
        }
        else if (inputStrategyStep_3 == 1)
        {
            inputNums = MakeNumStep_3_Strategy_2();
            if (currentFindNumsIndex == 1)
            {
                NextStep(stepData, inputNums);
                inputNums = CalculateNumStep_4();
                return inputNums;
            }
        }
        else
        {
            inputNums = MakeNumStep_3_strategy_3();
            // Strategy 2 needs four rotations, so it ends only after indexes 0 to 2 have been
            // returned.
            if (currentFindNumsIndex == 3)
            {
                NextStep(stepData, inputNums);
                inputNums = CalculateNumStep_4();
                return inputNums;
            }
        }
        totalInputList.Add(inputNums);
        stepData.SetInputNum(inputNums);
        return inputNums;
    }
    /// <summary>
    /// Rotates the first four pool entries and requires at least four of them. For example, with
    /// pool {4, 5, 6, 7}, indexes 0 to 3 give {4, 5, 6}, {7, 4, 5}, {6, 7, 4} and {5, 6, 7}.
    /// </summary>
    private int[] MakeNumStep_3_strategy_3()
    {
        int[] nums = new int[Util.NUM_COUNT];
        if (currentFindNumsIndex == 0)
        {
            nums[0] = currentStepRemainNums[0];
            nums[1] = currentStepRemainNums[1];
            nums[2] = currentStepRemainNums[2];
        }
        else if (currentFindNumsIndex == 1)
        {
            nums[0] = currentStepRemainNums[3];
            nums[1] = currentStepRemainNums[0];
            nums[2] = currentStepRemainNums[1];
        }
        else if (currentFindNumsIndex == 2)
        {
            nums[0] = currentStepRemainNums[2];
            nums[1] = currentStepRemainNums[3];
            nums[2] = currentStepRemainNums[0];
        }
        else
        {
            nums[0] = currentStepRemainNums[1];
            nums[1] = currentStepRemainNums[2];
            nums[2] = currentStepRemainNums[3];
        }
        return nums;
    }
    /// <summary>
    /// Same construction as MakeNumStep_3_Strategy_1, but it drops stage 2's saved number from
    /// compare guesses chosen by HasTwoOutWithSavedNumStep_2.
    /// </summary>
    private int[] MakeNumStep_3_Strategy_2()
    {
        int[] nums = new int[Util.NUM_COUNT];
        int savedNum = inputStepDataDic[InputStep.STEP_2_TWO_NUM].GetSavedInputNum().num;
        List<int> anotherNum = new List<int>();
        List<int> savedNums = new List<int>();
        foreach (int num in currentStepRemainNums)
        {
            bool noOut = true;
            foreach (int num2 in currentCompareNums)
            {
                if (num == num2)
                {
                    noOut = false;
                }
            }
            if (noOut)
            {
                anotherNum.Add(num);
            }
        }
        foreach (int num in currentCompareNums)
        {
            if (num != savedNum)
            {
                savedNums.Add(num);
            }
        }
        for (int i = 0; i < nums.Length; i++)
        {
            if (i >= savedNums.Count)
            {
                nums[i] = anotherNum[currentFindNumsIndex];
            }
            else
            {
                nums[i] = savedNums[i];
            }
        }
        return nums;
    }
    /// <summary>
    /// Keeps the compare numbers other than stage 1's saved number and fills the rest from pool
    /// numbers outside the compare guess. For example, with compare {1, 2, 3}, saved 2 and outside
    /// numbers {4, 5}, index 0 gives {1, 3, 4} and index 1 gives {1, 3, 5}.
    /// </summary>
    private int[] MakeNumStep_3_Strategy_1()
    {
        int[] nums = new int[Util.NUM_COUNT];
        int savedNum = inputStepDataDic[InputStep.STEP_1_THREE_OUT].GetSavedInputNum().num;
        List<int> anotherNum = new List<int>();
        List<int> notDuplicate = new List<int>();
        foreach(int num in currentStepRemainNums)
        {
            bool noOut = true;
            foreach(int num2 in currentCompareNums)
            {
                if(num == num2)
                {
                    noOut = false;
                }
            }
            if(noOut)
            {
                anotherNum.Add(num);
            }
        }
        foreach (int num in currentCompareNums)
        {
            if (num != savedNum)
            {
                notDuplicate.Add(num);
            }
        }
        for(int i = 0; i < nums.Length; i++)
        {
            if (i >= notDuplicate.Count)
            {
                nums[i] = anotherNum[currentFindNumsIndex];
            }
            else
            {
                nums[i] = notDuplicate[i];
            }
        }
        return nums;
    }
    /// <summary>
    /// Prefers stage 1's saved number, then stage 2's, and otherwise uses the plain strategy 2.
    /// </summary>
    private void SetStrategyStep_4()
    {
        if (inputStepDataDic[InputStep.STEP_1_THREE_OUT].HasSaveInputNum())
        {
            inputStrategyStep_4 = 0;
        }
        else if(inputStepDataDic[InputStep.STEP_2_TWO_NUM].HasSaveInputNum())
        {
            inputStrategyStep_4 = 1;
        }
        else
        {
            inputStrategyStep_4 = 2;
        }
    }
    /// <summary>
    /// Strategy 0 needs stage 1's saved number, strategy 1 on stage 2, and a stage-2 guess with a
    /// GetTotalOu of 2. Strategy 1 needs a saved stage-2 number that appears in such a guess. Any
    /// other case uses strategy 2.
    /// </summary>
    private void SetStrategyStep_3()
    {
        List<int[]> fullList = inputStepDataDic[InputStep.STEP_2_TWO_NUM].GetCurrentStepInputNumList();
        if(inputStepDataDic[InputStep.STEP_1_THREE_OUT].HasSaveInputNum() && inputStrategyStep_2 == 1 && HasTwoOut(fullList))
        {
            inputStrategyStep_3 = 0;
        }
        else if(inputStepDataDic[InputStep.STEP_2_TWO_NUM].HasSaveInputNum() && HasTwoOutWithSavedNumStep_2())
        {
            inputStrategyStep_3 = 1;
        }
        else
        {
            inputStrategyStep_3 = 2;
        }
    }
    /// <summary>
    /// As a side effect it sets currentCompareNums to the first matching guess, which strategy 1 of
    /// stage 3 then edits.
    /// </summary>
    private bool HasTwoOutWithSavedNumStep_2()
    {
        int savedNum = inputStepDataDic[InputStep.STEP_2_TWO_NUM].GetSavedInputNum().num;
        foreach (int[] nums in totalInputList)
        {
            GameResultData r = mgrMas.GetResult(nums);
            if (r.GetTotalOu() == 2)
            {
                foreach (int n in nums)
                {
                    if (n == savedNum)
                    {
                        currentCompareNums = nums;
                        return true;
                    }
                }
            }
        }
        return false;
    }
    private bool HasTwoOut(List<int[]> inputList)
    {
        foreach (int[] nums in inputList)
        {
            GameResultData r = mgrMas.GetResult(nums);
            if (r.GetTotalOu() == 2)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Stage 4 finishes into stage 5 as soon as its last guess gets a GetTotalOu of 0. Otherwise it
    /// tests numbers from stage 2's condition against the saved numbers.
    /// </summary>
    private int[] CalculateNumStep_4()
    {
        int[] inputNums = new int[Util.NUM_COUNT];
        if (!inputStepDataDic.ContainsKey(currentInputStep))
        {
            AIInputStepData data = new AIInputStepData(currentInputStep);
            inputStepDataDic.Add(currentInputStep, data);
        }
        AIInputStepData stepData = inputStepDataDic[currentInputStep];
        if (totalInputList.Count - 1 >= 0 && isStepStart)
        {
            GameResultData r = mgrMas.GetResult(totalInputList[totalInputList.Count - 1]);
            {
                if (r.GetTotalOu() == 0)
                {
                    NextStep(stepData, stepData.GetLastInputNums());
                    inputNums = CalculateNumStep_5();
                    return inputNums;
                }
            }
        }
        isStepStart = true;
        if (inputStrategyStep_4 < 0)
        {
            SetStrategyStep_4();
            // Replaces the pool that InitStep built with numbers taken from stage 2's finish
            // condition.
            SetNewCurrentRemainNumListStep_4();
        }
        currentFindNumsIndex += 1;
        if (inputStrategyStep_4 == 0)
        {
            inputNums = MakeNumStep_4_Strategy_1();
            if (currentFindNumsIndex == 1)
            {
                NextStep(stepData, inputNums);
                inputNums = CalculateNumStep_5();
                return inputNums;
            }
        }
        else if (inputStrategyStep_4 == 1)
        {
            inputNums = MakeNumStep_4_Strategy_2();
            if (currentFindNumsIndex == 1)
            {
                NextStep(stepData, inputNums);
                inputNums = CalculateNumStep_5();
                return inputNums;
            }
        }
        else if (inputStrategyStep_4 == 2)
        {
            inputNums = MakeNumStep_4_Strategy_3();
            // Strategy 2 returns guesses for indexes 0 and 1; the guess for index 2 ends the
            // stage.
            if (currentFindNumsIndex == 2)
            {
                NextStep(stepData, inputNums);
                inputNums = CalculateNumStep_5();
                return inputNums;
            }
        }
        totalInputList.Add(inputNums);
        stepData.SetInputNum(inputNums);
        return inputNums;
    }
    /// <summary>
    /// Builds the stage-4 pool from stage 2's condition, minus stage 1's saved number (strategy 0)
    /// or stage 2's (strategy 1), or with all of it (strategy 2).
    /// </summary>
    private void SetNewCurrentRemainNumListStep_4()
    {
        int[] fullNums = inputStepDataDic[InputStep.STEP_2_TWO_NUM].GetFinishStepCondition();
        currentStepRemainNums = new List<int>();
        if (inputStrategyStep_4 == 0)
        {
            int savedNum = inputStepDataDic[InputStep.STEP_1_THREE_OUT].GetSavedInputNum().num;
            foreach (int num in fullNums)
            {
                if (num != savedNum)
                {
                    currentStepRemainNums.Add(num);
                }
            }
        }
        else if (inputStrategyStep_4 == 1)
        {
            int savedNum = inputStepDataDic[InputStep.STEP_2_TWO_NUM].GetSavedInputNum().num;
            foreach (int num in fullNums)
            {
                if (num != savedNum)
                {
                    currentStepRemainNums.Add(num);
                }
            }
        }
        else if (inputStrategyStep_4 == 2)
        {
            foreach (int num in fullNums)
            {
                currentStepRemainNums.Add(num);
            }
        }
    }
    /// <summary>
    /// Combines stage 3's and stage 1's saved numbers with one pool number picked by index.
    /// </summary>
    private int[] MakeNumStep_4_Strategy_1()
    {
        int[] inputNums = new int[Util.NUM_COUNT];
        int tempSaveNum = inputStepDataDic[InputStep.STEP_3_THREE_OUT].GetSavedInputNum().num;
        int tempSaveNum2 = inputStepDataDic[InputStep.STEP_1_THREE_OUT].GetSavedInputNum().num;
        inputNums[0] = tempSaveNum;
        inputNums[1] = tempSaveNum2;
        inputNums[2] = currentStepRemainNums[currentFindNumsIndex];
        return inputNums;
    }
    private int[] MakeNumStep_4_Strategy_2()
    {
        int[] inputNums = new int[Util.NUM_COUNT];
        int tempSaveNum = inputStepDataDic[InputStep.STEP_3_THREE_OUT].GetSavedInputNum().num;
        int tempSaveNum2 = inputStepDataDic[InputStep.STEP_2_TWO_NUM].GetSavedInputNum().num;
        inputNums[0] = tempSaveNum;
        inputNums[1] = tempSaveNum2;
        inputNums[2] = currentStepRemainNums[currentFindNumsIndex];
        return inputNums;
    }
    /// <summary>
    /// For example, pool {4, 5, 6} with saved 9 gives {9, 5, 6} at index 0 and {4, 9, 6} at index
    /// 1.
    /// </summary>
    private int[] MakeNumStep_4_Strategy_3()
    {
        int[] inputNums = new int[Util.NUM_COUNT];
        int tempSaveNum = inputStepDataDic[InputStep.STEP_3_THREE_OUT].GetSavedInputNum().num;
        for (int i = 0; i < inputNums.Length; i++)
        {
            inputNums[i] = currentStepRemainNums[i];
        }
        inputNums[currentFindNumsIndex] = tempSaveNum;
        return inputNums;
    }
    /// <summary>
    /// Stage 5 returns a random number of cycled candidate guesses, then switches to
    /// mgrMas.GetUserNum, which is returned without being recorded.
    /// </summary>
    private int[] CalculateNumStep_5()
    {
        int[] input = new int[Util.NUM_COUNT];
        if (!inputStepDataDic.ContainsKey(currentInputStep))
        {
            AIInputStepData data = new AIInputStepData(currentInputStep);
            inputStepDataDic.Add(currentInputStep, data);
        }
        AIInputStepData stepData = inputStepDataDic[currentInputStep];
        if (totalInputList.Count - 1 >= 0)
        {
            currentFindNumsIndex += 1;
            if (finishCntStep_5 < 0)
            {
                SetFinishCountStep_5();
            }
            // With a finish count of 0, the first call already returns GetUserNum.
            if (currentFindNumsIndex >= finishCntStep_5)
            {
                input = mgrMas.GetUserNum();
                return input;
            }
            input = MakeNumStep_5();
        }
        // Reached with an all-zero array only when no guess has been recorded yet.
        totalInputList.Add(input);
        stepData.SetInputNum(input);
        return input;
    }
    /// <summary>
    /// Takes NUM_COUNT consecutive candidates after the current index and wraps to the start. For
    /// example, candidates {4, 7, 9} at index 0 give {7, 9, 4}.
    /// </summary>
    private int[] MakeNumStep_5()
    {
        int[] nums = new int[Util.NUM_COUNT];
        int tempFindIndex = currentFindNumsIndex;
        for (int i = 0; i < nums.Length; i++)
        {
            tempFindIndex += 1;
            if (tempFindIndex == currentTotalRemainNums.Count)
            {
                tempFindIndex = 0;
            }
            nums[i] = currentTotalRemainNums[tempFindIndex];
        }
        return nums;
    }
    /// <summary>
    /// The maximum depends on the opponent's last hit total: 3 hits gives 2, 2 hits gives 3, and
    /// anything else gives 0. Unity returns the minimum when both bounds are equal, so the count is
    /// 0 or 1, 0 to 2, or 0.
    /// </summary>
    private void SetFinishCountStep_5()
    {
        GameResultData data = mgrMas.GetEnemyLastResultData();
        int maxCount = 0;
        if(data.GetTotalHit() == 3)
        {
            maxCount = 2;
        }
        else if (data.GetTotalHit() == 2)
        {
            maxCount = 3;
        }
        finishCntStep_5 = Random.Range(0, maxCount);
    }

    /* util zone */
    private void RemoveNumInList(int[] nums, List<int> list)
    {
        // List.Remove drops only the first match and ignores values that are not present.
        foreach (int num in nums)
        {
            list.Remove(num);
        }
    }
}
