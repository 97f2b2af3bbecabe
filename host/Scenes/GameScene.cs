// The game scene, built when LoadingManager loads it: WorldBorders, CameraController, MainMenu (the
// world root), UnityUiRoot with its canvases and windows, one ProvinceOnMap per province.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildGame()
        {
            // The provinces are created under MainMenu's worldRoot, which is made here and
            // parented to MainMenu. LandNeighbours can therefore find them all below that one
            // transform.
            EventSystem();
            Borders();
            Camera();
            Root<GameLayout>();
            Root<ParticleManager>();
            var main = Root<MainMenu>();
            main.worldRoot = new GameObject("World").transform;
            main.worldRoot.SetParent(main.transform, false);
            GameUiRoot();
            // A single mesh is shared by every province and its border. Its bounds are 6 wide on x
            // and z and flat on y.
            var mesh = new Mesh { name = "Province" };
            mesh.bounds = new Bounds(Vector3.zero, new Vector3(6f, 0f, 6f));
            // Provinces are created country by country in World's order, and that creation order
            // becomes the west-to-east row that LandNeighbours links.
            foreach (var country in World.CountryIds)
                foreach (var id in World.ProvincesOf(country))
                    Province(main.worldRoot, id, mesh);
            LandNeighbours(main.worldRoot);
        }

        // The provinces lie in a row, west to east: each borders the next by land (ProvinceOnMap's landNeigbors, as the editor sets them).
        static void LandNeighbours(Transform world)
        {
            // Passing true includes inactive provinces. The array follows hierarchy order, which
            // is the order of creation.
            var row = world.GetComponentsInChildren<ProvinceOnMap>(true);
            for (int i = 0; i + 1 < row.Length; i++)
            {
                // Each link is added both ways. With provinces A, B and C, A links with B and B
                // with C, but A and C are not linked.
                row[i].AddNeigbors(row[i + 1]);
                row[i + 1].AddNeigbors(row[i]);
            }
        }

        static void Borders()
        {
            // The markers sit 30 units north and south of the origin and 40 east and west. Each is
            // stored in the WorldBorders field named in its Set call.
            var borders = Root<WorldBorders>();
            borders.Set("northWorldBorder", Marker(borders.transform, "North", new Vector3(0f, 0f, 30f)))
                .Set("southWorldBorder", Marker(borders.transform, "South", new Vector3(0f, 0f, -30f)))
                .Set("eastWorldBorder", Marker(borders.transform, "East", new Vector3(40f, 0f, 0f)))
                .Set("westWorldBorder", Marker(borders.transform, "West", new Vector3(-40f, 0f, 0f)))
                .Set("borderToSwichProvinces", 1f);
        }

        static Transform Marker(Transform parent, string name, Vector3 position)
        {
            var t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.position = position;
            return t;
        }

        static void Camera()
        {
            var controller = Root<CameraController>();
            controller.gameObject.AddComponent<Rigidbody>();
            var cam = Views.Plain<Camera>(controller.transform, "Camera");
            // The MainCamera tag makes this camera Camera.main, which MouseClick uses to place the
            // mouse on screen.
            cam.tag = "MainCamera";
            // One settings object serves both PC and mobile. Its GUI scale curve runs from 0.3 at
            // 0 to 1 at 1.
            var settings = new CameraController.CameraSettings { provinceGuiScale = new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(1f, 1f)) };
            controller.Set("cam", cam).Set("settingForPC", settings).Set("settingForMobile", settings)
                .Set("startCameraPosition", new Vector3(0f, 3f, 0f));
        }

        static void Province(Transform world, string id, Mesh mesh)
        {
            // Each province object is named with its id, so its command path is
            // MainMenu/World/<id>, and the id alone is enough when it is unique.
            var go = new GameObject(id);
            go.transform.SetParent(world, false);
            go.transform.position = World.ProvincePosition(id);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = Views.BlankMaterial;
            var border = new GameObject("Border");
            border.transform.SetParent(go.transform, false);
            border.AddComponent<MeshFilter>().sharedMesh = mesh;
            border.AddComponent<MeshRenderer>().sharedMaterial = Views.BlankMaterial;
            go.AddComponent<ProvinceOnMap>().Id = id;
        }

        // UnityUiRoot: the main canvas (windows of both stages, the spawner of the choose-country and
        // in-game elements), the fullscreen and overlay canvases, and the canvas of the provinces' names.
        static void GameUiRoot()
        {
            var root = Root<UnityUiRoot>();
            root.gameObject.AddComponent<UiPopupSetupManager>();
            root.gameObject.AddComponent<Canvas>();
            root.gameObject.AddComponent<CanvasScaler>();
            root.Set("unityUiMainCanvasPrefab", Windows.MainCanvas())
                .Set("secondaryCanvasPrefab", Windows.Canvas<UiFullscreenRoot>("FullscreenCanvas"))
                .Set("masterCanvasPrefab", Windows.Canvas<Canvas>("OverlayCanvas"))
                .Set("provinceOnMapCanvas", Views.Plain<Canvas>(root.transform, "ProvincesCanvas"));
            // Instantiate appends (Clone) to the copy's name; resetting the name keeps each copy
            // named as its template.
            foreach (var window in Windows.CommonWindows()) Object.Instantiate(window.gameObject, root.transform).name = window.name;
        }
    }
}
