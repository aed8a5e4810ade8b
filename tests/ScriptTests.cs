using System.Linq;
using System.Reflection;
using AudienceNetwork;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so this clears the host and restores full
    /// throttle before each one; the flying-car test changes Throttle later.
    /// </summary>
    public ScriptTests()
    {
        Host.Clear();
        Input.axes["Throttle"] = 1;
    }

    /// <summary>
    /// Every object gets a BoxCollider so collision and overlap checks can see it; z is a local
    /// position, which equals the world position when there is no parent.
    /// </summary>
    static GameObject Make(GameObject parent = null, float z = 0, int layer = 0)
    {
        var g = new GameObject { layer = layer };
        // The implicit bool conversion of a Unity object is false for null.
        if (parent) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(0, 0, z);
        g.AddComponent<BoxCollider>();
        return g;
    }

    [Fact]
    public void AxisFollowKeepsXZAtHeight450()
    {
        var map = Make().AddComponent<AxisFollow>();
        map.target = Make(null, -2).transform;
        Host.Frames(1);
        // The target sits at (0,0,-2), so the follower copies x and z and fixes y at 450.
        Assert.Equal(new Vector3(0, 450, -2), map.transform.position);
    }

    [Fact]
    public void GeneratedPlanesFlyAndLowerTheCountWhenDestroyed()
    {
        // The count is static and outlives earlier tests.
        EnemyGenerator.enemycount = 0;
        var generator = Make(null, 100).AddComponent<EnemyGenerator>();
        (generator.enemy, generator.maxcount) = (Make(), 2);
        // The template is inactive so that only the active spawned copies match the query below.
        generator.enemy.SetActive(false);
        generator.enemy.AddComponent<BotPlane>();
        Host.Frames(50);
        var planes = Host.objects.Where(g => g.activeSelf && g.GetComponent<BotPlane>()).ToArray();
        Assert.Equal(2, planes.Length);
        // Each plane spawns between 15 and 39 units from the generator.
        Assert.InRange(Vector3.Distance(planes[0].transform.position, generator.transform.position), 15, 39);
        Object.Destroy(planes[0]);
        Host.Frames(1);
        // The destroy only takes effect in the next frame, after which the count drops from 2 to
        // 1.
        Assert.Equal(1, EnemyGenerator.enemycount);
    }

    [Fact]
    public void BotPlaneStartsAtTheNearestWaypointAndWrapsRound()
    {
        var plane = Make().AddComponent<BotPlane>();
        plane.waypoints = plane.gameObject.AddComponent<Waypoints>();
        plane.waypoints.waypoints = new[] { new Vector3(0, 0, 500), new Vector3(500, 0, 0), new Vector3(0, 0, 30) };
        // currway is private, so it is read through reflection.
        var way = typeof(BotPlane).GetField("currway", BindingFlags.NonPublic | BindingFlags.Instance);
        Host.Frames(1);
        // From the origin the waypoints are 500, 500 and 30 away, so index 2 is nearest.
        Assert.Equal(2, way.GetValue(plane));
        Host.Frames(65);
        // Passing the last waypoint wraps the index back to 0.
        Assert.Equal(0, way.GetValue(plane));
    }

    [Fact]
    public void CameraShakeTakesTheMainCameraAndFades()
    {
        var cam = Make(null, 5);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var shaker = Make().AddComponent<CameraShake>();
        Host.Frames(1);
        // The shaker re-parents the main camera under itself, and the first frame already moves it
        // off (0,0,5).
        Assert.Equal(shaker.transform, cam.transform.parent);
        Assert.NotEqual(new Vector3(0, 0, 5), cam.transform.position);
        Host.Frames(20);
        var still = cam.transform.position;
        Host.Frames(1);
        // After 21 frames the shake has faded out, so one more frame leaves the camera still.
        Assert.Equal(still, cam.transform.position);
    }

    [Fact]
    public void CarDamageDentsOnlyNearTheContact()
    {
        // This bare collider at z=3 is the obstacle; the car's 4-long box puts its front face at
        // z=2, moving toward it at 15 units per second.
        Make(null, 3);
        var car = Make();
        car.GetComponent<BoxCollider>().size = new Vector3(1, 1, 4);
        var rb = car.AddComponent<Rigidbody>();
        (rb.useGravity, rb.velocity) = (false, new Vector3(0, 0, 15));
        var mesh = car.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(0, 0, 2), new Vector3(0, 0, -2) } };
        var damage = car.AddComponent<CarDamage>();
        Host.Frames(5);
        // The recorded impact speed matches the 15 closing speed to three decimal places.
        Assert.Equal(15, damage.can, 3);
        Assert.InRange(mesh.vertices[0].z, 1.7f, 1.8f);
        // Only the front vertex near the contact is pushed in, from 2 to about 1.75; the rear one
        // stays put.
        Assert.Equal(new Vector3(0, 0, -2), mesh.vertices[1]);
    }

    [Fact]
    public void CarPaintPaintsTheLastBodyElsePaintAndPassesItOn()
    {
        var car = Make();
        var door = Make(car);
        var body = car.AddComponent<MeshRenderer>().materials = new[] { "chrome", "Body1", "body2", "paint" }.Select(n => new Material { name = n }).ToArray();
        var trim = door.AddComponent<MeshRenderer>().materials = new[] { "glass", "door_paint" }.Select(n => new Material { name = n }).ToArray();
        car.AddComponent<CarPaint>();
        door.AddComponent<CarPaint>();
        // This handler fails the test if it is still called, so the one that CarPaint sets up for
        // the key has to take its place.
        GameGUI.RegisterP("carcolor", v => Assert.Fail("RegisterP adds"));
        Host.Frames(1);
        var c = new Color(1, 0.5f, 0.3f);
        GameGUI.CallP("carcolor", c);
        // An unknown key must be ignored rather than throw.
        GameGUI.CallP("unknown");
        // Expected: body2, the last of the car's body materials, is painted instead of "paint";
        // the door has no body material, so door_paint gets the color.
        Assert.Equal(new[] { default, default, c, default, default, c }, body.Concat(trim).Select(m => m.color));
        // The reflect color is the paint color darkened by 0.2 per channel, here (0.8, 0.3, 0.1).
        Assert.Equal(new Color(c.r - 0.2f, c.g - 0.2f, c.b - 0.2f), body[2].GetColor("_ReflectColor"));
        Assert.Equal(c, GameData.carSpecs["Color"]);
    }

    [Fact]
    public void CheckFireRunsOverLayer11AheadOnly()
    {
        // Only this layer-11 object ahead of the checker should react; the layer-0 one ahead and
        // the layer-11 one behind (z=-3) must stay untouched.
        var zombie = Make(null, 8, 11);
        var others = new[] { Make(null, 8), Make(null, -3, 11) };
        foreach (var g in others.Append(zombie)) g.AddComponent<Destroyable>();
        Make().AddComponent<CheckFire>();
        Host.Frames(1);
        Assert.NotNull(zombie.GetComponent<Rigidbody>());
        Assert.All(others, g => Assert.NotNull(g.GetComponent<Destroyable>()));
        Host.Frames(150);
        // == is used rather than Assert.Null so that Unity-style equality reports a destroyed
        // object as null.
        Assert.True(zombie == null);
    }

    [Fact]
    public void DestroyableSwapsToItsPrefabAtTheSamePose()
    {
        var crate = Make(null, 4);
        crate.transform.localScale = new Vector3(2, 2, 2);
        // The wreck prefab is inactive, and the copy is picked out below by being active and
        // carrying the crate's scale of 2.
        var wreck = crate.AddComponent<Destroyable>().destroyed = Make();
        wreck.SetActive(false);
        crate.GetComponent<Destroyable>().OnDead();
        Host.Frames(1);
        var copy = Host.objects.Single(g => g.activeSelf && g.transform.localScale.x == 2);
        Assert.True(crate == null);
        Assert.Equal(new Vector3(0, 0, 4), copy.transform.position);
    }

    [Fact]
    public void FlyingCarFliesThenLandsAndBrakesAtThrottle0()
    {
        var car = Make();
        // The car stays inactive until its wheels and audio sources are assigned, and is then
        // activated.
        car.SetActive(false);
        car.AddComponent<Rigidbody>().useGravity = false;
        var fly = car.AddComponent<FlyingCar>();
        (fly.gears, fly.charge) = (car.AddComponent<AudioSource>(), car.AddComponent<AudioSource>());
        var (left, right) = (Make(car).transform, Make(car).transform);
        (left.localPosition, right.localPosition) = (Vector3.right * -1, Vector3.right);
        // The wheels sit at x=-1 and x=1, both steerable.
        fly.wheels = new[] { left, right }.Select(w => new SimpleLand.Wheel { transform = w, collider = w.gameObject.AddComponent<WheelCollider>(), Steer = true }).ToArray();
        car.SetActive(true);
        GameGUI.CallP("setwings", true);
        Host.Frames(10);
        Assert.True(fly.gears.isPlaying);
        Host.Frames(290);
        Assert.Equal((false, true), (fly.gears.isPlaying, fly.charge.isPlaying));
        // 0.707 is sin 45°, so the wheel has been tilted 45 degrees for flight.
        Assert.Equal(0.707, fly.wheels[1].transform.right.y, 2);
        Assert.True(fly.transform.position.y > 10);
        Input.axes["Throttle"] = 0;
        GameGUI.CallP("setwings", false);
        Host.Frames(50);
        Assert.True(fly.charge.isPlaying);
        Host.Frames(250);
        Assert.False(fly.charge.isPlaying);
        var wheel = fly.wheels[0].collider;
        // With zero throttle on the ground the car brakes at 50 times Torque and drives with no
        // motor torque.
        Assert.Equal((50 * fly.Torque, 0f), (wheel.brakeTorque, wheel.motorTorque));
        (Input.axes["Throttle"], Input.axes["Horizontal"]) = (0.5f, -1);
        Host.Frames(1);
        // At half throttle the brake is released, the motor gives Torque/2, and full left input
        // steers -30 degrees.
        Assert.Equal((0f, fly.Torque / 2, -30f), (wheel.brakeTorque, wheel.motorTorque, wheel.steerAngle));
    }

    [Fact]
    public void FuzeControllerLocksDropsALockBehindFiresInTurnAndRescans()
    {
        LayerMask.names[8] = "Bot";
        var cam = Make();
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var fuze = Make();
        var weapons = new[] { Make(fuze).AddComponent<Weapon>(), Make(fuze).AddComponent<Weapon>() };
        fuze.AddComponent<FuzeController>().lockedTexture = new Texture { width = 64 };
        // Both targets are on the Bot layer, at 700 and 300 units ahead of the camera.
        var (far, near) = (Make(null, 700, 8), Make(null, 300, 8));
        far.AddComponent<Destroyable>();
        Host.Frames(1);
        Assert.Equal((near, near), (weapons[0].target, weapons[1].target));
        // Both weapons lock the same near target, so only one marker is drawn: 64 × (0.315 + 0.1)
        // = 26.56 wide.
        Assert.Equal(64 * (0.7f / 2 * 0.9f + 0.1f), GUI.drawn.Single().position.width, 3);
        // Moving the near target behind the camera drops its lock, and the first weapon then takes
        // the far one.
        near.transform.position = new Vector3(0, 0, -300);
        Host.Frames(2);
        Assert.Equal(far, weapons[0].target);
        GameGUI.CallP("firefuze");
        // Each call releases one weapon in turn: the first detaches weapons[0], the second
        // weapons[1].
        Assert.Equal(new[] { false, true }, weapons.Select(w => w.transform.parent != null));
        GameGUI.CallP("firefuze");
        Assert.Null(weapons[1].transform.parent);
        Host.Frames(160);
        Assert.NotNull(far.GetComponent<Rigidbody>());
        Assert.True(weapons[0] == null);
        // A weapon added after the others are gone is found and fired by the next call.
        var fresh = Make(fuze).AddComponent<Weapon>();
        GameGUI.CallP("firefuze");
        Assert.Null(fresh.transform.parent);
    }

    [Fact]
    public void NativeAdContainerShowsALoadedAdHidesOnFailureAndInitsOnce()
    {
        // The ad table maps a placement id to its title, social text and icon.
        NativeAd.ads["p1"] = ("Title", "Social", "icon");
        var panel = Make();
        panel.SetActive(false);
        var ad = panel.AddComponent<NativeAdContainer>();
        (ad.placementid, ad.title, ad.desc, ad.icon) = ("p1", panel.AddComponent<Text>(), panel.AddComponent<Text>(), panel.AddComponent<Image>());
        ad.init();
        Assert.Equal((true, "Title", "Social", true), (panel.activeSelf, ad.title.text, ad.desc.text, ad.icon.sprite != null));
        NativeAd.ads.Clear();
        ad.RefreshAd();
        Assert.False(panel.activeSelf);
        NativeAd.ads["p1"] = ("Title", "Social", "icon");
        // A second init does not show the panel again, even though the ad is back in the table.
        ad.init();
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void NitroPlaysItsParticlesAndPushesTheCar()
    {
        var car = Make();
        var rb = car.AddComponent<Rigidbody>();
        rb.mass = 800;
        var nitro = Make(car);
        var flame = Make(nitro).AddComponent<ParticleSystem>();
        var spark = Make(flame.gameObject);
        int calls = 0;
        // RegisterPAdd adds this listener alongside the one Nitro registers, so calls counts the
        // toggles.
        GameGUI.RegisterPAdd("nitro", v => calls++);
        nitro.AddComponent<Nitro>();
        Assert.False(spark.activeSelf);
        GameGUI.CallP("nitro", true);
        Assert.Equal(1, calls);
        Host.Frames(50);
        // After 50 frames the push has brought the 800-mass car to 10 units per second along z.
        Assert.Equal((true, true, 10f), (flame.isPlaying, spark.activeSelf, (float)System.Math.Round(rb.velocity.z, 3)));
        GameGUI.CallP("nitro", false);
        Assert.Equal((false, false), (flame.isPlaying, spark.activeSelf));
    }
}
