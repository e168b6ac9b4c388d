/*
 * Runs a genetic search over two populations of robot parts, one of heads and one of bodies, held
 * by a scene object under the keys "Head" and "Body". The scene object sets the rates, builds
 * GameObjects for chosen parts through the interpreters, records fitness given from outside and
 * protects chosen indices. Each PartPopulation keeps one list: an epoch appends crossover and
 * mutation offspring after the current generation, then Selection trims the list and refills it
 * with new and mutated parts before fixed position swaps. Population holds the clamped rates and
 * writes the shared crossover and transposition ratios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AForge;
using AForge.Genetic;
using UnityEngine;

/// <summary>
/// The first m_generationSize entries of m_objects form the current generation, and offspring are
/// appended past that point until Selection cuts the list back.
/// </summary>
public class PartPopulation : Population {
	protected List<Part> m_objects;
	/// <summary>
	/// Positions set by ProtectPart; the next Selection uses them and then clears them.
	/// </summary>
	protected List<int> m_safeIndexList;

	//giving a specified ancestor
	public PartPopulation(int size, Part ancestor, SELECTION_METHOD selectionMethod) {
		m_generationSize = size;
		m_selectionMethod = Population.ConvertSelectionMethod(selectionMethod);
		if (size < 2) {
            throw new System.ArgumentException("Too small population's size was specified.");
        }
		
		m_objects = new List<Part>();
		m_safeIndexList = new List<int>();
		// The given ancestor sits at index 0 only so that Regenerate can read it; Regenerate
		// replaces it with size parts made by its CreateNew.
		m_objects.Add(ancestor);
		Regenerate();
	}

	/// <summary>
	/// These counts are static, so every PartPopulation shares them; RunMutate changes
	/// s_numberOfmutations while it runs.
	/// </summary>
	static ThreadSafeRandom s_rand = new ThreadSafeRandom();
	public static int s_numberOfmutations = 5;
	public static int s_numberOfCrossover = 10; 

	public void ProtectPart(int idx) {
		// An index at or past the generation size is ignored, and an index given twice is stored
		// twice.
		if (idx < m_generationSize) {
			m_safeIndexList.Add(idx);
		}
	}

	public Part this[int index] {
		get { return m_objects[index]; }
	}

	void AddObject(Part obj) {
		m_objects.Add(obj);
	}

	void RemoveObject(int idx) {
		m_objects.RemoveAt(idx);
	}

	void ClearObjects() {
		m_objects.Clear();
	}

	public override void Regenerate() {
		Part ancestor = m_objects[0];
		ClearObjects();
		for (int i = 0; i < m_generationSize; ++i) {
			Part chromosome = ancestor.CreateNew();
			AddObject(chromosome);
		}
	}

	public override void Regenerate(int idx) {
		if (idx >= m_objects.Count) {
			return;
		}
		RemoveObject(idx);
		// The replacement goes to the end, so later entries shift down by one; with idx 0 it comes
		// from the former index 1.
		AddObject(m_objects[0].CreateNew());
	}

	public override void Crossover() {
		// Pairs are drawn only from the current generation, and children go past it, so the loop
		// indices still point at parents; size 10 gives 45 pairs, each tried at m_crossoverRate.
		for (int i = 0; i < m_generationSize - 1; ++i) {
			for (int j = i + 1; j < m_generationSize; ++j) {
				if (s_rand.NextDouble() <= m_crossoverRate) {
					Part pair1 = m_objects[i].Clone();
					Part pair2 = m_objects[j].Clone();
					//Crossover stage
					for (int k = 0; k < s_numberOfCrossover; ++k) {
						pair1.Crossover(pair2);
					}
					// Integer average shared by both children, e.g. fitness 7 and 4 give 5.
					int fitness = (m_objects[i].Fitness + m_objects[j].Fitness) / 2;
					pair1.Fitness = fitness;
					pair2.Fitness = fitness;

					AddObject(pair1);
					AddObject(pair2);
				}
			}
		}
	}

	public override void Mutate() {
		// i holds the count from before the loop, so new mutants are not mutated again, while
		// crossover children are included.
		for (int i = m_objects.Count, j = 0; j < i; ++j) {
			if (s_rand.NextDouble() <= m_mutationRate) {
				Part mutant = m_objects[j].Clone();
				//Mutation stage
				for (int k = 0; k < s_numberOfmutations; ++k) {
					mutant.Mutate();
				}
				mutant.Fitness = m_objects[j].Fitness;
				AddObject(mutant);
			}
		}
	}

	public override void Selection() {
		int regenNum = (int)(m_randomSelectionPortion * m_generationSize);

		List<Part> safeList = new List<Part>();
		foreach (int idx in m_safeIndexList) {
			safeList.Add(m_objects[idx]);
		}
		foreach (Part obj in safeList) {
			m_objects.Remove(obj);
		}

		// Example: size 10, portion 0.1, one protected part gives regenNum 1 and a target of
		// 10-1-1-1=7; adding the protected part, one new part and one mutant brings the list back
		// to 10.
		m_selectionMethod.ApplySelection(m_objects, Mathf.Max(m_generationSize - regenNum - m_safeIndexList.Count - safeList.Count, 0));

		foreach (Part obj in safeList) {
			// Inserting at 0 reverses the order, so protecting index 2 then 6 puts part 6 first
			// and part 2 second.
			m_objects.Insert(0, obj);
		}

		//determine the ancestor
		Part ancestor = m_objects[0];
		//insert new parts to population
		for (int k = 0; k < regenNum; ++k) {
			// New parts descend from the front entry, which is the last protected part if any,
			// else the first entry left by selection.
			AddObject(ancestor.CreateNew());
		}

		//Mutation Stage for safeParts
		foreach (Part obj in safeList) {
			// Each protected part also gets one copy with three mutations that keeps its fitness.
			Part mutant = obj.Clone();
			//Mutation stage
			for (int k = 0; k < 3; ++k) {
				mutant.Mutate();
			}
			mutant.Fitness = obj.Fitness;
			AddObject(mutant);
		}
		// 顔に影響のある部分(パーツ番号)を相互に変更
		// The swaps need ten parts; a smaller population keeps its order.
		if (m_objects.Count > 9) {
			Part temp = m_objects[3];
			m_objects[3] = m_objects[9];
			m_objects[9] = temp;
			
			temp = m_objects[4];
			m_objects[4] = m_objects[7];
			m_objects[7] = temp;
		}

		// A protection lasts for one Selection only.
		m_safeIndexList.Clear();
		safeList.Clear();
	}

	public override void Exchange() {
		//make a phenome of parents
		StayParentToLeft();
		//remove old generation
		m_objects.RemoveRange(2, m_generationSize);
		// Swapping indices 1 and 5 is its own inverse, so this call restores their order; with
		// fewer than six entries left it swaps nothing.
		StayParentToLeft();
	}

	public override void GenerateDescendants() {
		Crossover();
		Mutate();
	}

	public override void RunEpoch() {
		GenerateDescendants();
		Selection();
		for (var i = 0; i < m_generationSize; ++i) {
			// Integer scaling by 100/80 covers only the current generation: 8 becomes 10, 7
			// becomes 8.
			m_objects[i].Fitness = m_objects[i].Fitness * 100 / 80;
		}
		if (m_autoShuffling) {
			Shuffle();
		}

		// Generate virtual robot.
		for (var i = 0; i < m_generationSize; ++i) {
			// Each member of the generation builds its robot before the index 1 and 5 swap.
			m_objects[i].Generate();
		}

		StayParentToLeft();
	}

	public void RunMutate() {
		int bakMut;
		double bakmRate;

		bakMut = s_numberOfmutations;
		s_numberOfmutations = 2;
		bakmRate = m_mutationRate;
		// The field is set directly, skipping the MutationRate clamp; at 1 every part passes the
		// NextDouble test, and both old values are put back at the end.
		m_mutationRate = 1;

		Mutate();
		// Exchange needs at least m_generationSize+2 entries. Size 10: the list holds 20, and the
		// end order is original 0, mutant of 5, mutants of 2 to 4, original 5, mutants of 6 to 9.
		Exchange();

		for (var i = 0; i < m_generationSize; ++i) {
			m_objects[i].Generate();
		}

		m_mutationRate = bakmRate;
		s_numberOfmutations = bakMut;
	}

	public override void Shuffle() {
		var count = m_objects.Count;
		// Parts are moved from a copy into the emptied list one at a time at random positions,
		// drawn without replacement.
		var tempList = m_objects.GetRange(0, count);
		ClearObjects();
		while (count > 0) {
			var shuffled = s_rand.Next(count);
			AddObject(tempList[shuffled]);
			tempList.RemoveAt(shuffled);
			count--;
		}
	}

	//アルゴリズム用にパーツ[0]の父母であるパーツ[1][5]の順番を入れ替える
	public void StayParentToLeft() {
		// A list of under six entries keeps its order. Calling this twice leaves the order unchanged.
		if (m_objects.Count > 5) {
			Part Temp = m_objects[1];
			m_objects[1] = m_objects[5];
			m_objects[5] = Temp;
		}
	}

	/**************************************************************************
	 *
	 * Fitness Class
	 *
	 **************************************************************************/
	public class LGEPFitnessFunction : IFitnessFunction {
		public LGEPFitnessFunction() { }

		public double Evaluate(IChromosome chromosome) {
			// The stored fitness is returned as it stands; fitness is set from outside, for
			// example by SetPartFitness.
			return chromosome.Fitness;
		}
	}
}

public class PartsPopulation : MonoBehaviour {
	//outer enum variable
	public SELECTION_METHOD m_selectionMethod;

	public int m_sizeOfPopulation = 10;
    public int m_headChromosomeSize = 60;
    public int m_bodyChromosomeSize = 200;
	public float m_randomSelectionPortion;

	public float m_crossOverRate = 0.75f;
	public float m_mutationRate = 0.1f;
	public float m_oneToTwoPointCrossoverRatio;
	public float m_transposeISChance;
	public float m_transposeRootChance;
	
	Dictionary<string, PartPopulation> m_populations;
	IObjectSelection m_selectionMethodObject;

	Head[] m_head;
	Body[] m_body;

	[SerializeField]
	public HeadInterpreter m_headInterpretationParameters;
	[SerializeField]
	public BodyInterpreter m_bodyInterpretationParameters;

	void Awake() {
		// Both arrays have ten slots whatever m_sizeOfPopulation is; CreatePhenom fills them by
		// index.
		m_head = new Head[10];
		m_body = new Body[10];
		if (m_sizeOfPopulation < 2) {
			// Returning here leaves m_populations unset.
			Debug.LogError("The size of the population must be greater than two");
			return;
		}

        m_selectionMethodObject = Population.ConvertSelectionMethod(m_selectionMethod); 

		m_populations = new Dictionary<string, PartPopulation>();
		m_populations["Head"] = new PartPopulation(m_sizeOfPopulation, new Head(m_headChromosomeSize), m_selectionMethod);
		m_populations["Body"] = new PartPopulation(m_sizeOfPopulation, new Body(m_bodyChromosomeSize), m_selectionMethod);

		foreach (var it in m_populations) {
			it.Value.CrossoverRate = m_crossOverRate;
			it.Value.MutationRate = m_mutationRate;
			it.Value.RandomSelectionPortion = m_randomSelectionPortion;
			// Both populations now share this one selection object and drop the one each
			// constructor made.
			it.Value.SelectionMethod = m_selectionMethodObject;
		}

		// Static ratios shared by all chromosomes; the one-point ratio is clamped into 0 to 1
		// first.
		Population.OnePointRatio = Mathf.Clamp01(m_oneToTwoPointCrossoverRatio);
		Population.SetMutationRatios(m_transposeISChance, m_transposeRootChance);

		// Keeps the populations across scene loads; CheckExistence relies on this single object.
		DontDestroyOnLoad(gameObject);
	}

	public Head[] GetHead() {
		return m_head;
	}
	public Body[] GetBody() {
		return m_body;
	}

	public GameObject CreatePhenom(string type, int idx) {
		GameObject obj = null;
		// An unknown type or an index past the size yields a plain sphere with its collider
		// disabled.
		if (m_populations.ContainsKey(type) && m_populations[type].Size > idx) {
			if (type == "Head") {
				Head chromo = (Head)m_populations[type][idx];
				// Records the part last built at this index for GetHead and GetBody.
				m_head[idx] = chromo;
				m_headInterpretationParameters.Interpretation(chromo, out obj);
			} else if (type == "Body") {
				Body chromo = (Body)m_populations[type][idx];
				m_body[idx] = chromo;
				m_bodyInterpretationParameters.Interpretation(chromo, out obj);
			}
		} else {
			//this part is used only for unit test
			obj = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			obj.GetComponent<Collider>().enabled = false;
		}
		return obj;
	}

	public GameObject CreatePhenom(string type, int idx, Transform parent) {
		GameObject obj = CreatePhenom(type, idx);
		if (obj != null) {
			obj.transform.parent = parent;
			obj.transform.localPosition = Vector3.zero;
			// Only this overload also resets local rotation; the Robot overload with parent resets
			// position alone.
			obj.transform.localRotation = Quaternion.identity;
		}
		return obj;
	}

	public GameObject CreatePhenom(string type, Robot robot) {
		GameObject obj = null;
		// A type other than "Head" or "Body" returns null, which the parent overload checks for.
		if (type == "Head") {
			Head chromo = robot.GetHead();
			m_headInterpretationParameters.Interpretation(chromo, out obj);
		} else if (type == "Body") {
			Body chromo = robot.GetBody();
			m_bodyInterpretationParameters.Interpretation(chromo, out obj);
		}
		return obj;
	}

	public GameObject CreatePhenom(string type, Robot robot, Transform parent) {
		GameObject obj = CreatePhenom(type, robot);
		if (obj != null) {
			obj.transform.parent = parent;
			obj.transform.localPosition = Vector3.zero;
		}
		return obj;
	}

	public void CreateRobot(out Robot robot, int headIdx, int bodyIdx) {
		robot = new Robot();
		robot.SetHead((Head)m_populations["Head"][headIdx]);
		robot.SetBody((Body)m_populations["Body"][bodyIdx]);
	}

	public void SetPartFitness(string type, int idx, int val) {
		PartPopulation p = m_populations[type];
		Part chrom = p[idx];
		// Fitness is an int; epochs then average it for children and scale it by 100/80.
		chrom.Fitness = val;
	}

	public void SavePart(string type, int idx) {
		PartPopulation p = m_populations[type];
		p.ProtectPart(idx);
	}

	public void RunEpoch(string type) {
		m_populations[type].RunEpoch();
	}

	public void RunMutate(string type) {
		m_populations[type].RunMutate();
	}

	public static void CheckExistence() {
		if (GameObject.Find("PartsPopulation") == null) {
			GameObject obj = Instantiate(Resources.Load("PartsPopulation")) as GameObject;
			// Unity names an instantiated object with a "(Clone)" suffix, so the rename lets the
			// Find above match next time.
			obj.name = "PartsPopulation";
		}
	}
}
	
/** @brief 集団クラス
 *  @see なし
 */
public abstract class Population {
	protected IObjectSelection m_selectionMethod;
	protected int m_generationSize;
	protected bool m_autoShuffling;

	public abstract void Regenerate();
	public abstract void Regenerate(int idx);

	public abstract void Crossover();

	public abstract void Mutate();

	public abstract void Selection();

	public abstract void GenerateDescendants();

	public abstract void RunEpoch();

	public abstract void Shuffle();

	public abstract void Exchange();

	// 選択時にランダムに入れ替わる確率
	// この値で[0.0 ... 0.9]の範囲でランダムの集団と置き換わる。
	protected double m_randomSelectionPortion = 0.1;

	// 交叉して子孫を生成する確率
	protected double m_crossoverRate = 0.75;

	// 突然変異する確率
	protected double m_mutationRate = 0.1;
	public double CrossoverRate {
		get { return m_crossoverRate; }
		// Clamped into 0.1 to 1.0: 0.05 becomes 0.1 and 1.5 becomes 1.0; the mutation rate below
		// works the same way.
		set { m_crossoverRate = Math.Max(0.1, Math.Min(1.0, value)); }
	}
	public double MutationRate {
		get { return m_mutationRate; }
		set { m_mutationRate = Math.Max(0.1, Math.Min(1.0, value)); }
	}
	public double RandomSelectionPortion {
		get { return m_randomSelectionPortion; }
		// Clamped into 0.0 to 0.9 so some entries are always left for selection.
		set { m_randomSelectionPortion = Math.Max(0.0, Math.Min(0.9, value)); }
	}
	public static double OnePointRatio {
		set { GEPChromosome.m_oneToTwoPointRatio = value; }
	}
	public static void SetMutationRatios(double transposeIS, double transposeRoot) {
		double sum = transposeIS + transposeRoot;
		// Only a sum above 1 is scaled down: 0.6 and 0.9 sum to 1.5 and become 0.4 and 0.6;
		// smaller sums pass unchanged.
		if (sum > 1.0)
		{
			transposeIS /= sum;
			transposeRoot /= sum;
		}
		GEPChromosome.m_transposeISRatio = transposeIS;
		GEPChromosome.m_transposeRootRatio = transposeRoot;
	}
	public bool AutoShuffling {
		get { return m_autoShuffling; }
		set { m_autoShuffling = value; }
	}
	public IObjectSelection SelectionMethod {
		get { return m_selectionMethod; }
		set { m_selectionMethod = value; }
	}
	public int Size {
		get { return m_generationSize; }
	}

	public static IObjectSelection ConvertSelectionMethod(SELECTION_METHOD selectionMethod) {
		switch (selectionMethod) { //outer enum
		case SELECTION_METHOD.ELITE:
			return new ObjectEliteSelection();
		case SELECTION_METHOD.RANK:
			return new ObjectRankSelection();
		case SELECTION_METHOD.ROULETTE:
			return new ObjectRouletteWheelSelection();
		// Any value not listed falls back to roulette wheel selection.
		default:
			return new ObjectRouletteWheelSelection();
		}
	}
}
