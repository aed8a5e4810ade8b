// Does the Unity engine's part. It builds one scene as the game's scene holds it, runs frames, acts as
// the player, and prints one line per script.
using System;
using System.IO;
using System.Linq;
using AudienceNetwork;
using UnityEngine;
using UnityEngine.UI;

// Builds the scene through Make, wakes the car as one tree, sets up an inactive enemy plane prefab
// with its generator and an inactive ad panel, then drives the game in stages. Each stage sets an
// input axis or fires a named GameGUI event, runs a number of frames with Host.Frames, and prints
// what the scripts left behind. A frame is 0.02 s, so 50 frames make one second of game time.
// Debug.Log writes to Console.Error, so silencing it leaves only the summary lines.
Console.SetError(TextWriter.Null); // the engine's console, with the scripts' Debug.Log lines
// Naming layer 8 makes LayerMask.NameToLayer("Bot") return 8, the layer the plane is put on below.
LayerMask.names[8] = "Bot";
// The parent is set before the local position, so x, y and z are relative to the parent; a box
// collider of size w, h, d is added only when w is positive.
GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0, float w = 0, float h = 0, float d = 0)
{
    var g = new GameObject(name);
    if (parent) g.transform.parent = parent.transform;
    g.transform.localPosition = new Vector3(x, y, z);
    if (w > 0) g.AddComponent<BoxCollider>().size = new Vector3(w, h, d);
    return g;
}

// A 1 m thick box centred at -0.5 puts the ground's top face at y 0.
Make("ground", null, 0, -0.5f, 0, 4000, 1, 4000);
Make("wall", null, 0, 1.5f, 40, 20, 3, 1);
// A 2 m tall box centred at y 1 stands on the ground 8 m along +z from the car.
var zombie = Make("zombie", null, 0, 1, 8, 1, 2, 1);
zombie.layer = 11;
zombie.AddComponent<Destroyable>();

// The car is built inactive and woken whole, as a scene loads.
var car = Make("car", null);
// While the car is inactive its components get no Awake; SetActive(true) further down sends Awake
// to every component of the car and its children together, once all of them exist.
car.SetActive(false);
car.AddComponent<Rigidbody>().mass = 1000;
var fly = car.AddComponent<FlyingCar>();
(fly.gears, fly.charge) = (car.AddComponent<AudioSource>(), car.AddComponent<AudioSource>());
// The wheels sit at x ±1 and z ±1.4; only the two with positive z, the front ones, steer.
fly.wheels = new[] { (-1f, 1.4f), (1f, 1.4f), (-1f, -1.4f), (1f, -1.4f) }.Select(p => new SimpleLand.Wheel
{
    transform = Make("wheel", car, p.Item1, 0.4f, p.Item2).transform,
    collider = Make("wheelcollider", car, p.Item1, 0.4f, p.Item2).AddComponent<WheelCollider>(),
    Steer = p.Item2 > 0,
}).ToArray();
Make("chassis", car, 0, 0.2f, 0, 1.8f, 0.4f, 3.6f);
var body = Make("body", car, 0, 0.9f, 0, 2, 1, 4);
// A copy of these three vertices is compared after the crash to count the dented ones.
var mesh = body.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(0, 0, 2), new Vector3(1, 0.5f, 2), new Vector3(0, 0, -2) } };
var paint = body.AddComponent<MeshRenderer>().materials = new[] { new Material { name = "glass" }, new Material { name = "car_body" } };
var damage = body.AddComponent<CarDamage>();
body.AddComponent<CarPaint>();
// The inner Make returns the nitro object, so the flame is its child, and
// flame.transform.parent.gameObject on the next line is nitro.
var flame = Make("flame", Make("nitro", car, 0, 0.5f, -2)).AddComponent<ParticleSystem>();
flame.transform.parent.gameObject.AddComponent<Nitro>();
var fuze = Make("fuze", car, 0, 1, 2.1f);
var missiles = new[] { -0.8f, 0.8f }.Select(x => Make("missile", fuze, x).AddComponent<Weapon>()).ToArray();
fuze.AddComponent<FuzeController>().lockedTexture = new Texture { width = 64, height = 64 };
Make("checkfire", car, 0, 0.5f).AddComponent<CheckFire>();
var camera = Make("camera", car, 0, 3, -8);
// Camera.main finds the first active object with this tag.
camera.tag = "MainCamera";
camera.AddComponent<Camera>();
car.SetActive(true);
Make("shaker", null).AddComponent<CameraShake>();
var minimap = Make("minimap", null).AddComponent<AxisFollow>();
minimap.target = car.transform;

// The enemy plane prefab and its wreck, kept inactive.
var plane = Make("plane", null, w: 8, h: 2, d: 6);
// Instantiate gives an active copy, while this original takes part in no frame.
plane.SetActive(false);
plane.layer = 8;
var route = plane.AddComponent<BotPlane>().waypoints = Make("route", null).AddComponent<Waypoints>();
route.waypoints = new[] { new Vector3(0, 40, 600), new Vector3(150, 50, 800), new Vector3(-150, 50, 800) };
plane.AddComponent<Destroyable>().destroyed = Make("wreck", null);
// The wreck starts hidden; after the hit the output looks for exactly one active object named
// wreck.
plane.GetComponent<Destroyable>().destroyed.SetActive(false);
// Planes appear at (0, 30, 400) while fewer than three are alive.
var generator = Make("generator", null, 0, 30, 400).AddComponent<EnemyGenerator>();
(generator.enemy, generator.maxcount) = (plane, 3);
// Turning the fuze toward the spawn point puts the planes ahead of it.
fuze.transform.forward = generator.transform.position - fuze.transform.position;

var panel = Make("adpanel", null);
panel.SetActive(false);
var ad = panel.AddComponent<NativeAdContainer>();
(ad.placementid, ad.title, ad.desc, ad.icon, ad.download) = ("menu", panel.AddComponent<Text>(), panel.AddComponent<Text>(), panel.AddComponent<Image>(), panel.AddComponent<Button>());
// The key matches the container's placement id, so LoadAd finds this ad; clearing the table later
// makes the same load fail.
NativeAd.ads["menu"] = ("Turbo Wings", "Played by 2,400 friends", "icon.png");

// The player.
var cam0 = camera.transform.position;
Host.Frames(3);
Console.WriteLine($"CameraShake: the camera is under '{camera.transform.parent.name}', moved {Vector3.Distance(cam0, camera.transform.position):F3} m");
var target = missiles[0].target;
// GUI.drawn holds only the last frame's OnGUI draws, and Single throws unless exactly one texture
// was drawn.
var (at, mark) = (target.transform.position, GUI.drawn.Single().position.width);
// 50 frames of 0.02 s are the one second the plane's flight is measured over.
Host.Frames(50);
var (made, flew) = (EnemyGenerator.enemycount, Vector3.Distance(at, target.transform.position));
GameGUI.CallP("firefuze");
while (target && Time.time < 10) Host.Frames(1);
Console.WriteLine($"FuzeController: locked '{target.name}' {Vector3.Distance(fuze.transform.position, at):F0} m ahead, marker {mark:F1} px; fired missile 1 {missiles[0].transform.parent == null}, not 2 {missiles[1].transform.parent != null}; plane destroyed {target == null}");
Console.WriteLine($"BotPlane: made {made}, the locked one flew {flew:F1} m in 1 s, {EnemyGenerator.enemycount} left after the hit");
Console.WriteLine($"Destroyable: the hit plane became its wreck at {Host.objects.Single(g => g.name == "wreck" && g.activeSelf).transform.position}");
// Whether the zombie has gained a Rigidbody by now is printed as falling.
bool falling = zombie.GetComponent<Rigidbody>() != null;
// 150 frames, the 3 s in the printed line.
Host.Frames(150);
Console.WriteLine($"CheckFire: the zombie was run over, falling {falling}, gone 3 s on {zombie == null}");

GameGUI.CallP("carcolor", new Color(0.9f, 0.1f, 0.1f));
Console.WriteLine($"CarPaint: '{paint[1].name}' {paint[1].color}, reflection {paint[1].GetColor("_ReflectColor")}, saved {GameData.carSpecs["Color"]}");
// The getter returns a copy, so later dents leave shape as it was.
var shape = mesh.vertices;
GameGUI.CallP("nitro", true);
// One second with nitro on; the next 150 frames make three more before it is turned off.
Host.Frames(50);
var boosted = $"on: flame {flame.isPlaying}, car at {car.GetComponent<Rigidbody>().velocity.magnitude:F1} m/s after 1 s";
Host.Frames(150);
GameGUI.CallP("nitro", false);
Console.WriteLine($"Nitro: {boosted}; off: flame {flame.isPlaying}");
Console.WriteLine($"CarDamage: hit the wall, can = {damage.can:F1}, {mesh.vertices.Where((v, i) => v != shape[i]).Count()} of {shape.Length} vertices dented");

// From here Input.GetAxis("Throttle") returns 0.8.
Input.axes["Throttle"] = 0.8f;
GameGUI.CallP("setwings", true);
Host.Frames(300);
// The asin of the height of the front right wheel's right vector gives its tilt in degrees.
var flown = $"wings out: wheel tilt {MathF.Asin(fly.wheels[1].transform.right.y) * Mathf.Rad2Deg:F1}°, charge {fly.charge.isPlaying}, rose to {car.transform.position.y:F1} m";
Input.axes["Throttle"] = 0;
GameGUI.CallP("setwings", false);
// Twelve seconds with no throttle and the wings in.
Host.Frames(600);
Console.WriteLine($"FlyingCar: {flown}; wings in: charge {fly.charge.isPlaying}, down at {car.transform.position.y:F2} m, brake {fly.wheels[0].collider.brakeTorque}");
Console.WriteLine($"AxisFollow: minimap at {minimap.transform.position} over the car at {car.transform.position}");

ad.init();
var shown = $"panel shown {panel.activeSelf}, '{ad.title.text}', '{ad.desc.text}', icon {ad.icon.sprite != null}";
// With the table empty, the load inside RefreshAd fails, and the panel's state after it is
// printed.
NativeAd.ads.Clear();
ad.RefreshAd();
Console.WriteLine($"NativeAdContainer: {shown}; RefreshAd with no ad: shown {panel.activeSelf}");
