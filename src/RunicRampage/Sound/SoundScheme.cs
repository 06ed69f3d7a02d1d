/*
 * Keeps a serialized list of SoundItems, one per SoundType, and a dictionary built from it for
 * lookup by type. Clips added in bulk are sorted into types by keywords in their names, then the
 * dictionary is rebuilt. The dictionary is not serialized by Unity, so after loading it stays
 * empty until Init, Add or Clear rebuilds it, and Get(type) returns null before then.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RunicRampage.Sound {
    public class SoundScheme : ScriptableObject {
        [SerializeField]
        List<SoundItem> lists = new List<SoundItem>();

        Dictionary<SoundType, SoundItem> library = new Dictionary<SoundType, SoundItem>();

        public void Init () {
            // An empty list leaves the library empty, so every Init call on an empty scheme
            // rebuilds again.
            if (library.Count > 0) return;
            RebuildLibrary();
        }

        public SoundItem Get (SoundType type) {
            if (library.ContainsKey(type)) return library[type];
            return null;
        }

        public SoundItem Get () {
            return lists.PickRandom();
        }

        public void Add (List<AudioClip> clips) {
            // The library is rebuilt once, after all clips are grouped.
            foreach (AudioClip clip in clips) Add(clip);
            RebuildLibrary();
        }

        public void Clear () {
            lists.Clear();
            RebuildLibrary();
        }

        void Add (AudioClip clip) {
            SoundType type = GetTypeForAudioClip(clip);
            SoundItem soundItem;

            // Keeps one item per type: a second clip named "spell_2" joins the existing Spell
            // item.
            if (HasSoundType(type)) {
                soundItem = GetItemForType(type);
            } else {
                soundItem = new SoundItem(type);
                lists.Add(soundItem);
            }

            soundItem.Add(clip);
        }

        /// <summary>
        /// The first matching keyword wins, so "attack_hit" becomes Attack and "death_success"
        /// becomes ProjectileHit.
        /// </summary>
        SoundType GetTypeForAudioClip (AudioClip clip) {
            if (clip == null) {
                return SoundType.Custom;
            }
            string name = clip.name.ToLower();

            if (name.Contains("success")) {
                return SoundType.ProjectileHit;
            }

            if (name.Contains("death") || name.Contains("destroy")) {
                return SoundType.Death;
            }

            if (name.Contains("attack")) {
                return SoundType.Attack;
            }

            if (name.Contains("hit")) {
                return SoundType.Hit;
            }

            if (name.Contains("spell")) {
                return SoundType.Spell;
            }

            // A "footsteps" clip with no listed surface skips the plain FootStep case and goes on
            // to the hello and drop checks, then Custom. Only names containing "footstep" without
            // "footsteps" become FootStep.
            if (name.Contains("footsteps")){
                
                
                if (name.Contains("concrete")){return SoundType.Footstep_Concrete;}
                if (name.Contains("grass")){return SoundType.Footstep_Grass;}
                if (name.Contains("gravel")){return SoundType.Footstep_Gravel;}
                if (name.Contains("sand")){return SoundType.Footstep_Sand;}
                if (name.Contains("snow")){return SoundType.Footstep_Snow;}
            }
            else if (name.Contains("footstep")) {return SoundType.FootStep; }

            if (name.Contains("hello")) {
                return SoundType.Hello;
            }

            if (name.Contains("drop")) {
                return SoundType.ItemDrop;
            }

            return SoundType.Custom;
        }

        bool HasSoundType (SoundType type) {
            SoundItem item = GetItemForType(type);
            return (item != null);
        }

        SoundItem GetItemForType (SoundType type) {
            for (int i = 0; i < lists.Count; i++) {
                if (lists[i].type == type) {
                    return lists[i];
                }
            }
            return null;
        }

        void RebuildLibrary () {
            library.Clear();
            foreach (SoundItem soundItem in lists) {
                // If the serialized list holds two items of one type, only the first is reachable
                // by type.
                if (!library.ContainsKey(soundItem.type)) {
                    library[soundItem.type] = soundItem;
                }
            }
        }
    }
}
