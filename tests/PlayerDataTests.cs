/*
 * Checks PlayerData's money limits and how player cars and the car list are saved and read through
 * PlayerPrefsExtended. It also checks the fallbacks for a missing or unreadable save. Colours are
 * compared in their ColorToHex form, and each test starts from a reset engine.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class PlayerDataTests
{
	public PlayerDataTests() { Engine.Reset(); }

	static readonly Color Red = new Color(1f, 0f, 0f, 1f);
	static string Hex(Color c) { return DORVANEX_Welbelix_Utility.ColorToHex(c); }

	[Fact]
	public void MoneyNeverGoesBelowZeroAndIsCapped()
	{
		// Taking one more than the balance fails and leaves it unchanged, while taking exactly the
		// balance reaches 0. Adding 2,000,000,000 succeeds but is capped at 999,999,999.
		long start = PlayerData.getMoney();
		Assert.False(PlayerData.changeMoney(-start - 1));
		Assert.Equal(start, PlayerData.getMoney());
		Assert.True(PlayerData.changeMoney(-start));
		Assert.Equal(0, PlayerData.getMoney());
		Assert.True(PlayerData.changeMoney(2000000000L));
		Assert.Equal(999999999L, PlayerData.getMoney());
	}

	[Fact]
	public void CarWithPartsReadsBackEqual()
	{
		// A car saved with a purchased and selected part is read back by its ID with each of these
		// fields intact.
		PlayerData.PlayerCar_v1 car = new PlayerData.PlayerCar_v1("34 AB 12", Red);
		car.ID = 2;
		car.model = "sedan";
		car.purchasePart("wheels", "sport");
		car.selectPart("wheels", "sport");
		PlayerData.writePlayerCar(car);

		PlayerData.PlayerCar_v1 back = PlayerData.readPlayerCar(2);
		Assert.Equal(2, back.ID);
		Assert.Equal("34 AB 12", back.plate);
		Assert.Equal("sedan", back.model);
		Assert.Equal(Hex(Red), Hex(back.getColor()));
		Assert.True(back.isPartPurchased("wheels", "sport"));
		Assert.Equal("sport", back.getSelectedPartName("wheels"));
	}

	[Fact]
	public void CarListSelectsTheActiveCar()
	{
		PlayerData.PlayerCar_v1 car = new PlayerData.PlayerCar_v1("06 X 1", Red);
		car.ID = 3;
		PlayerData.writePlayerCar(car);
		// Starts from the saved list, makes car 3 active and saves it. readActivePlayerCar then
		// follows activeCarID to car 3's save.
		PlayerData.PlayerCarList_v1 list = PlayerData.readPlayerCarList();
		list.activeCarID = 3;
		list.carIDList = new List<int> { 0, 3 };
		PlayerData.savePlayerCarList(list);

		Assert.Equal(new List<int> { 0, 3 }, PlayerData.readPlayerCarList().carIDList);
		Assert.Equal("06 X 1", PlayerData.readActivePlayerCar().plate);
	}

	[Fact]
	public void MissingFirstCarIsCreatedInTheOldSavedColour()
	{
		// Only the old playerCar.color key is set. Car 1 has no save and reads as null. Car 0 is
		// created with an empty plate in that colour and saved under PlayerCar_v1_0.
		PlayerPrefsExtended.SetString("playerCar.color", "00FF00");
		Assert.Null(PlayerData.readPlayerCar(1));
		PlayerData.PlayerCar_v1 car = PlayerData.readPlayerCar(0);
		Assert.Equal(string.Empty, car.plate);
		Assert.Equal("00FF00", Hex(car.getColor()));
		Assert.True(PlayerPrefsExtended.HasKey("PlayerCar_v1_0"));
	}

	[Fact]
	public void StartWithTheActiveCarsSaveMissingUsesTheFirstCar()
	{
		// Car 3 is made active but never saved, so after init the active car read falls back to
		// car 0.
		PlayerData.PlayerCarList_v1 list = PlayerData.readPlayerCarList();
		list.activeCarID = 3;
		PlayerData.savePlayerCarList(list);
		FreshGame.ClearStatics();
		PlayerData.init();
		FreshGame.ClearStatics();   // the timers init started
		Assert.Equal(0, PlayerData.readActivePlayerCar().ID);
	}

	[Fact]
	public void BrokenSaveIsReadAsMissing()
	{
		// Text that is not Base64 reads as no save, so car 0 comes back new with an empty plate
		// and white colour.
		PlayerPrefsExtended.SetString("PlayerCar_v1_0", "not Base64");

		PlayerData.PlayerCar_v1 back = PlayerData.readPlayerCar(0);
		Assert.Equal(string.Empty, back.plate);
		Assert.Equal(Hex(Color.white), Hex(back.getColor()));
	}
}
