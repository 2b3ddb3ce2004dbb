// The start: loads the game's scene as Unity would, plays one short session through the player
// loop and prints what the game did.
using System;
using System.Linq;
using DoozyUI;
using UnityEngine;
using static System.Console;
using Object = UnityEngine.Object;

// Build clears saved values, so the settings below land on a fresh save.
GameScene scene = GameScene.Build();
OfflineManager offline = scene.OfflineManager;
// A returning player: the tutorial and the cube-selling lesson are done.
SaveData.TUTORIAL_PHASE.VALUE = 700;
SaveData.CUBE_SELLING_PASSED.VALUE = true;

scene.Run(1.1f);
WriteLine($"== Loaded: '{scene.VersionLabel.text}', bar {scene.Loader.bar.valueCurrent}, time scale {Time.timeScale}");

// GameSettings' formulas give 90 × 20 = 1800 coins for this absence and 90 / 30 × 1 = 3 cubes at
// the default cube-crater level.
scene.Away(TimeSpan.FromMinutes(90));
scene.Run(0.2f);
WriteLine($"== Back after 90 minutes: panel shown {scene.OfflinePanel.isVisible}, coins {offline.coinAmountText.text}, cubes {offline.cubeAmountText.text}, "
    + $"level {offline.cubeLevelText.text}, time scale {Time.timeScale}");

GameScene.Click(offline.doubleCoinButton);
scene.Run(2.1f);
WriteLine($"== Doubled: {offline.coinAmountText.text} {offline.cubeAmountText.text}");

GameScene.Click(offline.closeButton);
// Counted before any frame runs, while the units are still falling; the 6 s run below lets them
// land and add their gold.
WriteLine($"== Collected: gold units {Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "GoldUnit")}, time scale {Time.timeScale}");
scene.Run(6f);
WriteLine($"== Landed: gold {SaveData.GOLD.GetGold()}, spare cubes {SaveData.OVERAGE_CUBE.VALUE}");

Cube cube = scene.Cubes[0];
// Merge2 holds no cube and lies in reach, so DropCube would move Cube0 there.
scene.DragAndDrop(cube, scene.CubeManager.ContainerOnMergeList[2].transform.position);
WriteLine($"== Dragged: Cube0 on {cube.Container.gameObject.name}, locked {cube.Locked}");
// The ashcan branch destroys the cube and sets SOLD_CUBE, so a destroyed Cube1 casts to false.
scene.DragAndDrop(scene.Cubes[1], scene.CubeManager.AshcanContainer.transform.position);
WriteLine($"== Dropped in the ashcan: Cube1 left {(bool)scene.Cubes[1]}, sold cube saved {SaveData.SOLD_CUBE.VALUE}");

scene.Touch(scene.Ufo.transform.position);
scene.Release();
// GetInt reads 0 for a key that was never set.
WriteLine($"== UFO tapped: UFO left {(bool)scene.Ufo}, window shown {scene.UfoWindow.isVisible}, exclickufo {SaveData.GetInt("exclickufo")}, time scale {Time.timeScale}");
UIManager.HideUiElement(UICaller.UFO_AD_WINDOW);
WriteLine($"== Window closed: time scale {Time.timeScale}");

scene.PlayerController.SwitchSpeedSlider(true);
// The setter raises onValueChanged with 10 at once, so the time scale is read straight after.
scene.SpeedSlider.value = 10;
WriteLine($"== Speed slider shown {scene.SpeedSlider.gameObject.activeSelf}, at 10: time scale {Time.timeScale}");

scene.Umeng.StartLevel(1);
scene.Umeng.FailLevel(1);
scene.Umeng.FinishLevel(1);
scene.Umeng.SetUserMaxLevel(2);
UmengSDKController.AdsEvent(UmengSDKController.ADS_FINISHED, "ufo");

BridgeResult result = BridgeResult.FromJson(@"{""status"":200,""errMsg"":""ok""}");
WriteLine($"== Bridge: status {result.status}, errMsg {result.errMsg}; \"\" gives null {BridgeResult.FromJson("") == null}");

scene.Loader.UnloadLevel();
// The true argument counts inactive objects too.
WriteLine($"== Unloaded: objects left {Object.FindObjectsOfType<Transform>(true).Length}");
