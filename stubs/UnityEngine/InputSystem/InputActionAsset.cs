// Stand-in of Unity's Input System InputActionAsset (UnityEngine.InputSystem), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> maps = new();

        public IReadOnlyList<InputActionMap> actionMaps => maps;

        /// <summary>
        /// Matches the map name only, ignoring case. Unity's FindActionMap also accepts a map ID in
        /// place of the name.
        /// </summary>
        public InputActionMap FindActionMap(string mapName)
        {
            return maps.Find(m => string.Equals(m.name, mapName, StringComparison.OrdinalIgnoreCase));
        }

        public static InputActionAsset FromJson(string json)
        {
            JsonDocumentOptions options = new() { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using JsonDocument document = JsonDocument.Parse(json, options);
            JsonElement root = document.RootElement;

            InputActionAsset asset = CreateInstance<InputActionAsset>();
            asset.name = Text(root, "name") ?? "";

            foreach (JsonElement mapJson in Items(root, "maps"))
            {
                InputActionMap map = new(Text(mapJson, "name") ?? "");
                List<InputBinding> bindings = new();
                foreach (JsonElement b in Items(mapJson, "bindings"))
                {
                    bindings.Add(new InputBinding(Text(b, "name"), Text(b, "path"), Text(b, "action"), Text(b, "interactions"),
                        Flag(b, "isComposite"), Flag(b, "isPartOfComposite")));
                }

                foreach (JsonElement a in Items(mapJson, "actions"))
                {
                    string actionName = Text(a, "name") ?? "";
                    Guid id = Guid.TryParse(Text(a, "id"), out Guid parsed) ? parsed : Guid.NewGuid();
                    InputActionType type = Enum.TryParse(Text(a, "type"), true, out InputActionType t) ? t : InputActionType.Value;

                    // Composite parts carry the action too; a part follows its composite in file order.
                    List<InputBinding> own = new();
                    bool inOwnComposite = false;
                    foreach (InputBinding b in bindings)
                    {
                        bool mine = Matches(b.action, actionName, id);
                        if (b.isComposite)
                            inOwnComposite = mine;
                        else if (!b.isPartOfComposite)
                            inOwnComposite = false;
                        if (mine || (b.isPartOfComposite && inOwnComposite))
                            own.Add(b);
                    }

                    map.Add(new InputAction(map, actionName, id, type, Text(a, "interactions"), own));
                }
                asset.maps.Add(map);
            }

            InputSystem.Register(asset);
            return asset;
        }

        private static bool Matches(string bindingAction, string actionName, Guid id)
        {
            if (string.IsNullOrEmpty(bindingAction))
                return false;
            return string.Equals(bindingAction, actionName, StringComparison.OrdinalIgnoreCase)
                || (Guid.TryParse(bindingAction, out Guid g) && g == id);
        }

        private static string Text(JsonElement e, string property) =>
            e.TryGetProperty(property, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        private static bool Flag(JsonElement e, string property) =>
            e.TryGetProperty(property, out JsonElement v) && v.ValueKind == JsonValueKind.True;

        private static IEnumerable<JsonElement> Items(JsonElement e, string property)
        {
            if (e.TryGetProperty(property, out JsonElement v) && v.ValueKind == JsonValueKind.Array)
                return v.EnumerateArray();
            return Array.Empty<JsonElement>();
        }
    }
}
