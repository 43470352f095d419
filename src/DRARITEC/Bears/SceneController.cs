using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DRARITEC.Config;
using DRARITEC.State;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace DRARITEC.Bears
{
    /// <summary>
    /// Keeps the map's GameState and the names of the last played minigames in JSON files under
    /// Application.persistentDataPath. Lives across scenes.
    /// </summary>
    public class SceneController : MonoBehaviour, IStateSerializer
    {
        private const string GameStateFileName = "GameState.json";
        private const string MinigamesProgressFileName = "MinigamesProgress.json";

        private GameState _gameState;

        public void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Stores the active hero and its position on the map, with the rest of the state as
        /// loaded. IsDurty marks a state that holds a saved position.
        /// </summary>
        public void SaveGameState()
        {
            var state = Load();
            var hero = EndlessLandscape.Instance.ActiveHero;
            state.ActiveHero = hero.HeroType;
            state.ActiveHeroPosition = hero.transform.position;
            state.IsDurty = true;
            Save(state);
        }

        public void Init(List<string> allScenes)
        {
            // The state is kept for the map only, so the scene list is not needed.
        }

        public void Save(GameState state)
        {
            _gameState = state;
            var json = JsonUtils.GetJsonString(state, TypeNameHandling.All, new FieldsContractResolver());
            File.WriteAllText(GetPath(GameStateFileName), json);
        }

        /// <summary>
        /// Returns the same GameState until the next Save or Reset; a fresh one when nothing was
        /// saved.
        /// </summary>
        public GameState Load()
        {
            if (_gameState == null)
            {
                var path = GetPath(GameStateFileName);
                _gameState = File.Exists(path)
                    ? JsonUtils.GetObjectFromJson<GameState>(File.ReadAllText(path), TypeNameHandling.All, new FieldsContractResolver())
                    : new GameState();
            }
            return _gameState;
        }

        public void SaveMinigamesProgress(MinigameItem[] minigames)
        {
            var names = minigames.Select(m => m.Name).ToArray();
            File.WriteAllText(GetPath(MinigamesProgressFileName), JsonUtils.GetJsonString(names));
        }

        public string[] LoadMinigamesProgress()
        {
            var path = GetPath(MinigamesProgressFileName);
            if (!File.Exists(path))
            {
                return null;
            }
            return JsonUtils.GetObjectFromJson<string[]>(File.ReadAllText(path));
        }

        public void Reset()
        {
            _gameState = null;
            File.Delete(GetPath(GameStateFileName));
            File.Delete(GetPath(MinigamesProgressFileName));
        }

        private static string GetPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        /// <summary>
        /// Serializes public fields only, as Unity does: Vector3's computed properties (such as
        /// normalized) would otherwise loop.
        /// </summary>
        private class FieldsContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
            }
        }
    }
}
