/*
 * xUnit checks of smaller scene parts: the arrow bobbing over the gun shop, the minimap's rect
 * helpers, the water displacement shader keywords, the mesh copy container and the saved-progress
 * getters and setters. Most tests load level 0 and build bare GameObjects with one component each,
 * then read its results directly.
 */
using UnityEngine;
using Xunit;

public class PartsTests
{
	[Fact]
	public void ArrowOverTheGunShopRisesThirtyFramesAndFallsBackInThirty()
	{
		// Prefs are wiped so the scene starts from an empty save.
		PlayerPrefs.DeleteAll();
		Game.Start("Scene_1");
		// The scene's first frame has moved it once.
		Transform arrow = GameObject.Find("Arrow").transform;
		// The arrow moves 0.025 per frame, so start takes off the one step already made.
		float start = arrow.position.y - 0.025f;
		for (int i = 1; i < 30; i++)
			Game.Frame();
		// Thirty rises reach start plus 0.75; thirty more frames bring it back to start, and the
		// next frame rises again.
		Assert.Equal(start + 30 * 0.025f, arrow.position.y, 3);
		for (int i = 0; i < 30; i++)
			Game.Frame();
		Assert.Equal(start, arrow.position.y, 3);
		Game.Frame();
		Assert.Equal(start + 0.025f, arrow.position.y, 3);
	}

	[Fact]
	public void MinimapPartsMeasureAndRotateTheirRects()
	{
		Play.Level(0);
		GameObject map = new GameObject("InnerMap", typeof(RectTransform));
		((RectTransform)map.transform).sizeDelta = new Vector2(200, 120);
		InnerMap inner = map.AddComponent<InnerMap>();
		// A 200 by 120 rect gives a radius of 60.
		Assert.Equal(60, inner.getMapRadius());
		GameObject arrow = new GameObject("MapArrow", typeof(RectTransform));
		arrow.transform.parent = map.transform;
		map.transform.rotation = Quaternion.Euler(0, 0, 45);
		Quaternion north = Quaternion.Euler(0, 0, 10);
		// With the map turned 45 degrees, rotate must still leave the arrow's world rotation equal
		// to the given north.
		arrow.AddComponent<MapArrow>().rotate(north);
		Assert.True(Quaternion.Angle(north, arrow.transform.rotation) < 0.01f);
	}

	[Fact]
	public void MinimapRectsAreFoundOnceAndAgainAfterTheyAreDestroyed()
	{
		Play.Level(0);
		GameObject group = new GameObject("Markers", typeof(RectTransform));
		MarkerGroup markers = group.AddComponent<MarkerGroup>();
		InnerMap inner = group.AddComponent<InnerMap>();
		// Each component finds the RectTransform on its own object; after it is destroyed, both
		// properties give a real null on the next frame, not just a destroyed object.
		Assert.Same(group.transform, markers.MarkerGroupRect);
		Assert.Same(group.transform, inner.InnerMapRect);
		Object.Destroy(group.transform);
		Game.Frame();
		Assert.True(ReferenceEquals(markers.MarkerGroupRect, null));
		Assert.True(ReferenceEquals(inner.InnerMapRect, null));
	}

	[Fact]
	public void MapArrowWithoutARectTransformLogsAnError()
	{
		Play.Level(0);
		string error = null;
		// Error messages are caught through logMessageReceived, and the handler is removed in
		// finally even when the assert fails.
		Application.LogCallback log = (message, stack, type) => { if (type == LogType.Error) error = message; };
		Application.logMessageReceived += log;
		try
		{
			// A plain GameObject has no RectTransform, so ArrowRect is null and an error is
			// logged.
			Assert.Null(new GameObject("Arrow").AddComponent<MapArrow>().ArrowRect);
		}
		finally
		{
			Application.logMessageReceived -= log;
		}
		Assert.Contains("RectTransform not found", error);
	}

	[Fact]
	public void WaterDisplacementKeywordsFollowTheComponent()
	{
		Play.Level(0);
		GerstnerDisplace water = Play.Find<GerstnerDisplace>("Water");
		// Enabling and disabling the component switches the global keywords between ON and OFF.
		Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
		Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
		water.enabled = false;
		Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
		Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
		water.enabled = true;
		Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
		// A disabled one applies the off state when it wakes.
		Displace still = new GameObject("StillWater").AddComponent<Displace>();
		still.enabled = false;
		Game.Frame();
		Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
		Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
	}

	[Fact]
	public void MeshContainerWritesItsCopiesBackOnlyOnUpdate()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { Vector3.zero, Vector3.one };
		mesh.normals = new[] { Vector3.up, Vector3.up };
		// The container works on copies of the arrays, so edits reach the mesh only when Update is
		// called.
		MeshContainer container = new MeshContainer(mesh);
		container.vertices[1] = Vector3.right;
		container.normals[0] = Vector3.forward;
		Assert.Equal(Vector3.one, mesh.vertices[1]);
		Assert.Equal(Vector3.up, mesh.normals[0]);
		container.Update();
		Assert.Equal(Vector3.right, mesh.vertices[1]);
		Assert.Equal(Vector3.forward, mesh.normals[0]);
	}

	[Fact]
	public void SavedProgressReadsZeroUntilSaved()
	{
		PlayerPrefs.DeleteAll();
		// With nothing saved every getter reads 0, so their sum is 0.
		Assert.Equal(0, PlayerPrefManager.GetCash() + PlayerPrefManager.GetScore() + PlayerPrefManager.GetHighscore() + PlayerPrefManager.GetCompletedLevels()
			+ PlayerPrefManager.GetSelectedLevels() + PlayerPrefManager.GetSelectedGun() + PlayerPrefManager.GetPurchasedGun(2) + PlayerPrefManager.GetCurrentMissionScore(3)
			+ PlayerPrefManager.GetMusicValue() + PlayerPrefManager.GetSoundValue() + PlayerPrefManager.GetVibrationValue() + PlayerPrefManager.GetPlaneSFX()
			+ PlayerPrefManager.GetM24SFX() + PlayerPrefManager.GetStormSFX() + PlayerPrefManager.Getrotationvalue() + PlayerPrefManager.Getscoperotationvalue());
		PlayerPrefManager.SetCash(250);
		PlayerPrefManager.SetHighscore(900);
		// Score 40 for mission 3 is stored under CashEarned3 and leaves mission 4 at 0.
		PlayerPrefManager.SetCurrentMissionScore(40, 3);
		// Buying gun 2 stores 1 for it and leaves gun 3 at 0.
		PlayerPrefManager.SetPurchasedGun(2);
		PlayerPrefManager.Setrotationvalue(3);
		PlayerPrefManager.Setscoperotationvalue(2);
		// SetstormValue is what GetStormSFX reads back.
		PlayerPrefManager.SetstormValue(1);
		Assert.Equal(250, PlayerPrefManager.GetCash());
		Assert.Equal(900, PlayerPrefManager.GetHighscore());
		Assert.Equal(40, PlayerPrefs.GetInt("CashEarned3"));
		Assert.Equal(40, PlayerPrefManager.GetCurrentMissionScore(3));
		Assert.Equal(0, PlayerPrefManager.GetCurrentMissionScore(4));
		Assert.Equal(1, PlayerPrefManager.GetPurchasedGun(2));
		Assert.Equal(0, PlayerPrefManager.GetPurchasedGun(3));
		Assert.Equal(3.0f, PlayerPrefManager.Getrotationvalue());
		Assert.Equal(2.0f, PlayerPrefManager.Getscoperotationvalue());
		Assert.Equal(1, PlayerPrefManager.GetStormSFX());
	}
}
