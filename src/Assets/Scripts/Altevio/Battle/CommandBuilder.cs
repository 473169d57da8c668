/*
 * Base JSON-to-command builder. A subclass supplies Build, and this class offers two helpers: a
 * reflection factory that instantiates a command class named from the node's "command_type", and a
 * set factory that builds every entry of a "children" array through the virtual Build. The battle
 * engine is found in the scene on first access and kept afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Quavibex.Battle
{
    using Quavibex.Battle.Commands;

    /// <summary>
    /// JSONからコマンドを生成するビルダー
    /// </summary>
    public class CommandBuilder
    {
        /// <summary>
        /// Filled by the engine property after the first successful scene lookup.
        /// </summary>
        private BattleEngine m_engine;

         /// <summary>
        /// インスタンス化されるタイプのキャッシュです。
        /// </summary>
        private static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();


        public CommandBuilder()
        {
        }

        public BattleEngine engine
        {
            get
            {
                // While no BattleEngine exists in the scene the field stays null, so every access
                // repeats the FindObjectOfType search.
                return this.m_engine != null
                       ? this.m_engine
                       : (this.m_engine = UnityEngine.Object.FindObjectOfType<BattleEngine>());
            }
        }

        /// <summary>
        /// The base version yields null. CreateCommands relies on a subclass override such as
        /// BattleCommandBuilder to build real children.
        /// </summary>
        public virtual Command Build(JsonDictionary raw)
        {
            return null;
        }

        /// <summary>
        /// Jsonから指定された名前空間のコマンドを生成して返す
        /// 作成するコマンドは指定された名前空間下にいなければならない
        /// </summary>
        protected Command CreateCommand(string prefix, JsonDictionary raw)
        {
            // The type name is title-cased with the current culture's rules. For example, prefix
            // "Quavibex.Battle.Commands.Command" with type "wait" gives
            // "Quavibex.Battle.Commands.CommandWait".
            var fullTypeName = prefix + raw["command_type"].ToString().ToTitleCase();

            // キャッシュされていなければリフレクションを使用しタイプ情報を解析する
            if (!typeCache.ContainsKey(fullTypeName))
            {
                // The cache is static and shared by every builder instance. Only found types are
                // stored, so a name that fails to resolve is searched again on each call.
                var type = System.Type.GetType(fullTypeName);
                
                // 名前空間下に対象となるタイプがなければnullを返す
                if (type == null)
                {
                    return null;
                }

                typeCache.Add(fullTypeName, type);
            }

            // The type needs a public constructor taking one JsonDictionary. An instance that is
            // not a Command comes back as null because of the as cast.
            return Activator.CreateInstance(typeCache[fullTypeName], new object[] { raw }) as Command;
        }

        /// <summary>
        /// コマンドセットの生成
        /// </summary>
        /// <param name="hash">JSONオブジェクトの生成元</param>
        /// <returns>生成されたコマンドセット</returns>
        protected CommandSet CreateCommands(Hashtable hash)
        {
            return this.CreateCommands(hash.ToJson());
        }

        /// <summary>
        /// コマンドセットファクトリー
        /// </summary>
        /// <param name="raw">JSONオブジェクト</param>
        /// <returns>コマンドセット</returns>
        protected CommandSet CreateCommands(JsonDictionary raw)
        {
            JsonCollection children = (JsonCollection)raw["children"];

            var command = new CommandSet(raw);

            // Children are built and entered in array order.
            foreach (JsonObject child in children)
            {
                command.Entry(Build((JsonDictionary)child));
            }

            return command;
        }
    }
}
