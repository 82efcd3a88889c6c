// The scenes the code loads, built as the editor's scene files would hold them (no art: blank placeholders).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public const string FirstScene = "TrackLoader";

        /// <summary>
        /// Registers a builder for every scene the code loads, by name and by build index.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("TrackLoader", -1, BuildTrackLoader);
            Engine.RegisterScene("Garage", 0, BuildGarage);
        }

        static void BuildTrackLoader()
        {
            GameObject canvas = Root("Canvas");
            GameObject carImages = Child(canvas, "CarImages");
            for (int i = 0; i < 3; i++)
            {
                GameObject carImage = Child(carImages, "CarImage" + i);
                carImage.AddComponent<Image>().sprite = BlankSprite();
                carImage.SetActive(false);
            }

            SceneLoader loader = canvas.AddComponent<SceneLoader>();
            Set(loader, "carImagesParent", carImages.transform);
            Set(loader, "currentTrackThumbImageView", Child(canvas, "TrackThumb").AddComponent<Image>());
            Set(loader, "currentTrackMapImageView", Child(canvas, "TrackMap").AddComponent<Image>());
            Set(loader, "currentTrackName", Child(canvas, "TrackName").AddComponent<Text>());
            canvas.SetActive(true);
        }

        static void BuildGarage()
        {
            new GameObject("Main Camera");
        }

        /// <summary>
        /// A scene root that stays inactive while it is wired, so Awake sees its fields set, as
        /// in a loaded scene.
        /// </summary>
        public static GameObject Root(string name)
        {
            GameObject root = new GameObject(name);
            root.SetActive(false);
            return root;
        }

        /// <summary>
        /// A new child object under parent, as the editor's hierarchy holds it.
        /// </summary>
        public static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// Sets a serialized field the way the inspector would.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            FieldInfo info = null;
            for (System.Type type = target.GetType(); info == null && type != null; type = type.BaseType)
            {
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (info == null)
            {
                throw new MissingFieldException(target.GetType().Name, field);
            }
            info.SetValue(target, value);
        }

        /// <summary>
        /// Missing art: a blank 4x4 picture.
        /// </summary>
        public static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        }
    }
}
