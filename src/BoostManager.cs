using UnityEngine;
using System;

/// <summary>
/// Keeps the stock of boost tanks and the fill of the tank in use. Close calls fill the tank and
/// a full tank goes into stock; boosting drains it, and an empty tank is refilled from stock.
/// </summary>
public class BoostManager : SingletonScript<BoostManager>
{
	// Called with the tank's fill after every close call.
	public static event Action<float> fillBoostEvent;

	public float tankSeconds = 3.0f;
	public float fillPerCloseCall = 0.2f;

	int boosts;
	public int Boosts { get { return boosts; } }

	float currentBoostTankAmount;
	public float CurrentBoostTankAmount { get { return currentBoostTankAmount; } }

	void Awake()
	{
		base.Awake();
		boosts = PlayerPrefsx.GetInt("Boosts", 0);
		// The tank is stored in thousandths, since the prefs keep whole numbers.
		currentBoostTankAmount = PlayerPrefsx.GetInt("BoostTank", 0) / 1000.0f;
	}

	public bool IsBoostAvailable()
	{
		return currentBoostTankAmount > 0 || boosts > 0;
	}

	/// <summary>
	/// Called every physics step while boosting; a full tank lasts tankSeconds.
	/// </summary>
	public void UseBoost()
	{
		if (currentBoostTankAmount <= 0)
		{
			if (boosts <= 0)
				return;
			boosts--;
			currentBoostTankAmount = 1;
		}
		currentBoostTankAmount = Mathf.Max(0, currentBoostTankAmount - Time.deltaTime / tankSeconds);
	}

	public void FillBoost()
	{
		currentBoostTankAmount += fillPerCloseCall;
		if (currentBoostTankAmount >= 1)
		{
			currentBoostTankAmount -= 1;
			boosts++;
		}
		if (fillBoostEvent != null)
			fillBoostEvent(currentBoostTankAmount);
	}

	public void SaveBoost()
	{
		PlayerPrefsx.SetInt("Boosts", boosts);
		PlayerPrefsx.SetInt("BoostTank", Mathf.RoundToInt(currentBoostTankAmount * 1000));
	}

	/// <summary>
	/// Adds bought or rewarded boosts to the stock and saves at once.
	/// </summary>
	public void PurchaseBoosts(int count, bool rewarded)
	{
		boosts += count;
		SaveBoost();
		Debug.Log((rewarded ? "Rewarded " : "Purchased ") + count + " boosts");
	}
}
