using UnityEngine;
using Xunit;

// J32: packages handed from one scene to the next through PackageManager. Each test registers a
// tiny scene loader that builds only the objects the packages travel between.
public class PackageTests : GameTest {
	[Fact]
	public void PackageSentInOneSceneIsReceivedInTheNextAndThenReleased() {
		Engine.SceneLoader = name => {
			if (name == "Sender") new GameObject("PackageCreator").AddComponent<PackageCreator>();
			if (name == "Receiver") new GameObject("PackageGetter").AddComponent<PackageGetter>();
		};
		Engine.LoadScene("Sender");
		Input.PressKey(KeyCode.Space);
		Engine.Step();
		Application.LoadLevel("Receiver");
		Engine.Step();

		Assert.Equal("Receiver", Application.loadedLevelName);
		TestPackage sent = Object.FindObjectOfType<TestPackage>();
		Assert.Equal("gilgamesh", sent.testString);
		Engine.Run(3.5f);
		Assert.True(sent == null);
		Assert.Null(PackageManager.Instance.RequestPackage<TestPackage>("_TestPackage"));
	}

	[Fact]
	public void RoutingSentAtLevelEndIsReplayedByTheNextMenu() {
		Engine.SceneLoader = name => {
			if (name == "Menu_Loading") {
				new GameObject("LoadingManager").AddComponent<LoadingManager>();
				return;
			}
			new GameObject("UIController").AddComponent<UIController>();
			if (name == "Menu_Main") new GameObject("Element_LevelSummary").AddComponent<UIElement>().group1 = "LevelSummary";
		};
		Engine.LoadScene("Level_Farm");
		Engine.Step();
		StringsPackage routing = PackageManager.Instance.CreatePackage<StringsPackage>("SceneRouting_Package");
		routing.strings.Add("method:ShowGroup:method-name:LevelSummary:name");
		PackageManager.Instance.SendPackage(routing);

		LoadingManager.LoadLevel("Menu_Main");
		Engine.Step();
		Object.FindObjectOfType<LoadingManager>().StartLoading();
		Engine.Step();
		Engine.Step();

		Assert.Equal("Menu_Main", Application.loadedLevelName);
		Assert.True(GameObject.Find("Element_LevelSummary").activeSelf);
	}

	[Fact]
	public void AWaitingPackageIsKeptAndARequestedOneIsReplaced() {
		Engine.SceneLoader = name => { };
		Engine.LoadScene("Level");
		PackageManager packages = PackageManager.Instance;
		StringsPackage first = packages.CreatePackage<StringsPackage>("SceneRouting_Package");
		first.strings.Add("first");
		packages.SendPackage(first);
		StringsPackage early = packages.CreatePackage<StringsPackage>("SceneRouting_Package");
		packages.SendPackage(early);
		Application.LoadLevel("Menu");
		Engine.Step();
		Assert.True(early == null);
		Assert.Equal("first", packages.RequestPackage<StringsPackage>("SceneRouting_Package").strings[0]);

		StringsPackage next = packages.CreatePackage<StringsPackage>("SceneRouting_Package");
		packages.SendPackage(next);
		Engine.Step();
		Assert.True(first == null);
		Assert.Same(next, packages.RequestPackage<StringsPackage>("SceneRouting_Package"));
	}

	[Fact]
	public void UnsentPackagesDieWithTheirSceneAndRequestsCheckTheType() {
		Engine.SceneLoader = name => { };
		Engine.LoadScene("Level");
		PackageManager packages = PackageManager.Instance;
		StringsPackage unsent = packages.CreatePackage<StringsPackage>("Package_Cutscene_Info");
		LevelReportPackage report = packages.CreatePackage<LevelReportPackage>("Package_Level_Report");
		report.levelReport.Kills = 42;
		packages.SendPackage(report);
		Application.LoadLevel("Menu");
		Engine.Step();

		Assert.True(unsent == null);
		Assert.Null(packages.RequestPackage<StringsPackage>("Package_Cutscene_Info"));
		Assert.Null(packages.RequestPackage<StringsPackage>("Package_Level_Report"));
		Assert.Equal(42, packages.RequestPackage<LevelReportPackage>("Package_Level_Report").levelReport.Kills);
	}
}
