/*
 * Loads master data from one app-init JSON body into a cache of query objects, one per query type,
 * created on demand by Get and dropped by Clear. SetAppInit runs ten loaders in a fixed order, and
 * each one reads a single top-level key of the body. Flat sections are cast to JsonCollection and
 * passed whole to Insert. The two nested sections are walked level by level, and one row holding
 * every level's key is inserted per leaf. SetAppInitForChecker loads only the animation section.
 */
using System.Collections.Generic;

namespace Quavibex
{
    public class MasterService : SingletonComponent<MasterService>
    {
        /// <summary>
        /// Cache of query instances keyed by the query type's Name without its namespace; entries
        /// live until Clear.
        /// </summary>
        Dictionary<string, Query> m_queries = new Dictionary<string, Query>();

        public MasterService()
        {
        }

        /// <summary>
        /// After this, the next Get of each type builds a new, empty instance, so anything inserted
        /// before is no longer reachable here.
        /// </summary>
        public void Clear()
        {
            m_queries.Clear();
        }

        /// <summary>
        /// Lazily creates and caches one instance per type; later calls return that same instance.
        /// CreateInstance needs a public parameterless constructor and throws otherwise.
        /// </summary>
        public T Get<T>() where T : Query
        {
            var key = typeof(T).Name;
            if (m_queries.ContainsKey(key) == false)
            {
                m_queries.Add(key, System.Activator.CreateInstance<T>());
            }
            return (T)m_queries[key];
        }

        public void SetAppInitForChecker(JsonDictionary body)
        {
            SetJobAnimations(body);
        }

        /// <summary>
        /// Each loader casts one section of the body, so a section of the wrong JSON type throws
        /// and stops the remaining loaders; sections inserted before that stay in their caches.
        /// </summary>
        public void SetAppInit(JsonDictionary body)
        {
            SetJobs(body);
            SetJobAnimations(body);
            SetJobEquipmentLayers(body);
            SetSpecialSkills(body);
            SetActiveSkillsRange(body);
            SetActiveSkillCondition(body);
            SetActiveSkillAttackType(body);
            SetActiveSkillType(body);
            SetActiveSkillDistance(body);
            SetPassiveSkillConditionsType(body);
        }

        void SetJobs(JsonDictionary raw)
        {
            var jobs = (JsonCollection)raw["jobs"];
            Get<Queries.Jobs>().Insert(jobs);
        }

        /// <summary>
        /// Walks five levels, card id, job id, job rank, gender and animation name, down to a leaf
        /// object holding "frames" and "loop". For example, a leaf at card "1", job "3", rank "2",
        /// gender "m", name "idle" becomes one row with those five keys plus the leaf's frames and
        /// loop.
        /// </summary>
        void SetJobAnimations(JsonDictionary raw)
        {
            var cards = (JsonDictionary)raw["job_animations"];
            foreach (var cardId_jobs in cards)
            {
                foreach (var jobId_jobranks in cardId_jobs.Value.dictionary)
                {
                    foreach (var jobRank_gender in jobId_jobranks.Value.dictionary)
                    {
                        foreach (var gender_names in jobRank_gender.Value.dictionary)
                        {
                            foreach (var name_content in gender_names.Value.dictionary)
                            {
                                // Get returns the cached instance after the first leaf, so all
                                // rows go into one query object.
                                var query = Get<Queries.JobAnimations>();
                                var data = new System.Collections.Hashtable();
                                data.Add("card_id", cardId_jobs.Key);
                                data.Add("job_id", jobId_jobranks.Key);
                                data.Add("job_rank", jobRank_gender.Key);
                                data.Add("gender", gender_names.Key);
                                data.Add("animation_name", name_content.Key);
                                data.Add("frames", name_content.Value["frames"]);
                                data.Add("loop", name_content.Value["loop"]);
                                query.Insert(new JsonDictionary(data));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks nine levels, card id, job id, job rank, job type, gender, side, animation name,
        /// layer and frame, and the frame's value is the order. The loop variable names do not
        /// match the level they hold. For example, a path 1/3/2/0/m/left/idle/body/4 with value 7
        /// becomes one row whose frame is 4 and whose order is 7.
        /// </summary>
        void SetJobEquipmentLayers(JsonDictionary raw)
        {
            var head = (JsonDictionary)raw["job_equipment_layers"];
            foreach (var cardId_jobs in head)
            {
                foreach (var jobId_jobranks in cardId_jobs.Value.dictionary)
                {
                    foreach (var jobRank_gender in jobId_jobranks.Value.dictionary)
                    {
                        foreach (var jobType_genders in jobRank_gender.Value.dictionary)
                        {
                            foreach (var gender_sides in jobType_genders.Value.dictionary)
                            {
                                foreach (var side_animanNames in gender_sides.Value.dictionary)
                                {
                                    foreach (var animName_layers in side_animanNames.Value.dictionary)
                                    {
                                        foreach (var layer_frames in animName_layers.Value.dictionary)
                                        {
                                            foreach (var frame_order in layer_frames.Value.dictionary)
                                            {
                                                var query = Get<Queries.JobEquipmentLayers>();
                                                var data = new System.Collections.Hashtable();
                                                data.Add("card_id", cardId_jobs.Key);
                                                data.Add("job_id", jobId_jobranks.Key);
                                                data.Add("job_rank", jobRank_gender.Key);
                                                data.Add("job_type", jobType_genders.Key);
                                                data.Add("gender", gender_sides.Key);
                                                data.Add("side", side_animanNames.Key);
                                                data.Add("animation_name", animName_layers.Key);
                                                data.Add("layer", layer_frames.Key);
                                                data.Add("frame", frame_order.Key);
                                                data.Add("order", frame_order.Value);
                                                query.Insert(new JsonDictionary(data));
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The loaders below share one shape: they cast a named section to JsonCollection and
        /// insert it whole into that type's query.
        /// </summary>
        void SetSpecialSkills(JsonDictionary raw)
        {
            var master = (JsonCollection)raw["special_skills"];
            Get<Queries.SpecialSkills>().Insert(master);
        }

        void SetActiveSkillsRange(JsonDictionary raw)
        {
            var master = (JsonCollection)raw["active_skills_range"];
            Get<Queries.ActiveSkillsRange>().Insert(master);
        }

        void SetActiveSkillCondition(JsonDictionary raw)
        {
            var master = (JsonCollection)raw["active_skill_condition"];
            Get<Queries.ActiveSkillCondition>().Insert(master);
        }

        void SetActiveSkillAttackType(JsonDictionary raw)
        {
            var master = (JsonCollection)raw["active_skill_attack_type"];
            Get<Queries.ActiveSkillAttackType>().Insert(master);
        }

        void SetActiveSkillType(JsonDictionary raw)
        {
            var master = (JsonCollection)raw["active_skill_type"];
            Get<Queries.ActiveSkillType>().Insert(master);
        }

        void SetActiveSkillDistance(JsonDictionary raw)
        {
            var master = (JsonCollection)raw["active_skill_distance_type"];
            Get<Queries.ActiveSkillDistance>().Insert(master);
        }

        void SetPassiveSkillConditionsType(JsonDictionary raw)
        {
            var master = (JsonCollection)raw["passive_skill_conditions_type"];
            Get<Queries.PassiveSkillConditionsType>().Insert(master);
        }
    }
}
