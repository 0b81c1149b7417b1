using UnityEngine;
using System.Collections.Generic;

public class GuideManager : MonoBehaviour {

	public static GuideManager instance;

	List<GuideStep> steps = new List<GuideStep>();

	int currentStep;

	void Start () {
		instance = this;
	}

	// The tutorial's steps, in the order GuideScript.cs gives them.
	public void init()
	{
		steps = new List<GuideStep>{new SwipeCard(), new ShowWall(), new WillShowNewNumber(), new BornThree(), new LearnThreeAndHigher(), new OneOnlyTwo()};
		currentStep = 0;
	}

	// Called once when the tutorial starts, then after every turn. A finished step's message stays
	// on screen for a turn: the next step starts at the next call.
	public void UpdateStep()
	{
		if(currentStep >= steps.Count)
		{
			return;
		}
		GuideStep step = steps[currentStep];
		if(step.isNewStep)
		{
			step.startStep();
			return;
		}
		step.UpdateStep();
		if(step.checkStep() && step.finishStep())
		{
			currentStep++;
		}
	}
}
