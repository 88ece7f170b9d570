/*
 * Turns a header-plus-rows table into PropertyDefinition objects and keeps them in three lookups:
 * by numeric internal id, by string ID, and from short key to string ID. BuildDB finds each
 * column's position from the headers list once, then walks the numeric row keys. It rejects rows
 * whose format type parses to None or whose ID lacks "_value" or "_percent", and hands each built
 * property to Add. Add stores the first property seen for each internal id and also registers it
 * with ConfigManager.inst. The indexers, Contains and GetIDByShortKey only read the dictionaries
 * that Add fills.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;


public class ConfigProperties
	{
        /// <summary>
        /// Primary store keyed by internal id; the other two dictionaries both lead back into it.
        /// </summary>
        private Dictionary<long, PropertyDefinition> Properties = new Dictionary<long, PropertyDefinition>();
        /// <summary>
        /// Maps a non-empty short key to the string ID, not to the internal id, so a caller needs
        /// this[string] as a second step to reach the definition.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> ShortKey2ID = new System.Collections.Generic.Dictionary<string, string>();
		/// <summary>
		/// String ID to internal id; this[string] and Contains(string) go through it.
		/// </summary>
		private Dictionary<string, long> PropertyIDs = new Dictionary<string, long>();

        public void BuildDB(System.Object res)
        {
            Hashtable hashtable = res as Hashtable;
            if (hashtable == null)
            {
                D.error("{0} load error - invalid hashtable", GetType());
                return;
            }
            ArrayList headers = hashtable["headers"] as ArrayList;
            if (headers == null)
            {
                D.error("{0} load error - invalid header hashtable", GetType());
                return;
            }
            // Column positions are looked up once from the headers list and reused for every row.
            int id_index = ConfigManager.GetIndex(headers, "id");
            int type_index = ConfigManager.GetIndex(headers, "type");
            int loc_key_index = ConfigManager.GetIndex(headers, "loc_key");
            int target_image_index = ConfigManager.GetIndex(headers, "target_image");
            int image_index = ConfigManager.GetIndex(headers, "image");
            int negative_index = ConfigManager.GetIndex(headers, "negative");
            int priority_index = ConfigManager.GetIndex(headers, "priority");
            int shortkey_index = ConfigManager.GetIndex(headers, "short_key");
            int category_index = ConfigManager.GetIndex(headers, "category");
            int[] subpropertys = new int[] { 
				ConfigManager.GetIndex(headers, "subproperty_1"),
				ConfigManager.GetIndex(headers, "subproperty_2"),
				ConfigManager.GetIndex(headers, "subproperty_3"),
				ConfigManager.GetIndex(headers, "subproperty_4"),
				ConfigManager.GetIndex(headers, "subproperty_5"), };

            // The headers entry is removed from the caller's table so the loop sees only data
            // rows; a second BuildDB on the same table finds no headers and stops at the check
            // above.
            hashtable.Remove("headers");
            foreach (object key in hashtable.Keys)
            {
                long internal_id;
                // Row keys must parse as long; any other key is skipped.
                if (!long.TryParse(key.ToString(), out internal_id))
                {
                    continue;
                }

                ArrayList data = hashtable[key] as ArrayList;
                if (data == null)
                {
                    continue;
                }

                // A type that parses to FormatType.None drops the whole row after the D.error
                // call.
                PropertyDefinition.FormatType format_type = PropertyDefinition.ParseFormatType(ConfigManager.GetString(data, type_index));
                if (format_type == PropertyDefinition.FormatType.None)
                {
                    D.error("Bad game data. Invalid type assigned to property {0}: '{1}'", ConfigManager.GetString(data, id_index), ConfigManager.GetString(data, type_index));
                    continue;
                }

                string id = ConfigManager.GetString(data, id_index);
                // Only IDs containing "_value" or "_percent" are kept: "attack_percent" passes,
                // "attack" is skipped.
                if (!id.Contains("_value") && !id.Contains("_percent"))
                {
                    D.error("Bad game data. Invalid ID format for property: {0}", ConfigManager.GetString(data, id_index));
                    continue;
                }

                string loc_key = ConfigManager.GetString(data, loc_key_index);
                string target_image = ConfigManager.GetString(data, target_image_index);
                string image = ConfigManager.GetString(data, image_index);
                bool negative = ConfigManager.GetBool(data, negative_index);
                int priority = ConfigManager.GetInt(data, priority_index);
                string shortkey = ConfigManager.GetString(data, shortkey_index);
                string category= ConfigManager.GetString(data, category_index);

                PropertyDefinition property = new PropertyDefinition(internal_id, id, format_type, loc_key, target_image, image, negative, priority, shortkey, category);
                // Add runs before the subproperty loop, and the stored entry is this same object,
                // so the subproperties added next show up in it. If Add ignored a duplicate
                // internal id, they go to an object that is not kept.
                Add(property);
				
				// The five subproperty columns are passed on in column order, with no check here
				// on their values.
				for(int i = 0; i < subpropertys.Length; i++)
				{
					property.AddSubproperty(ConfigManager.GetInt(data, subpropertys[i]));
				}
            }
        }

        public Dictionary<long, PropertyDefinition>.ValueCollection Values
        {
            get { return Properties.Values; }
        }


        private void Add(PropertyDefinition property)
        {
            // First one wins: a repeated internal id leaves every lookup and the ConfigManager
            // registration untouched.
            if (!Properties.ContainsKey(property.InternalID))
            {
                Properties.Add(property.InternalID, property);
                // When two internal ids share a string ID, this[string] keeps returning the first
                // one.
                if (!PropertyIDs.ContainsKey(property.ID))
                {
                    PropertyIDs.Add(property.ID, property.InternalID);
                }
                // Rows with no short key get no entry, so GetIDByShortKey returns string.Empty for
                // them.
                if (!string.IsNullOrEmpty(property.ShortKey) && !ShortKey2ID.ContainsKey(property.ShortKey))
                {
                    ShortKey2ID.Add(property.ShortKey, property.ID);
                }

                ConfigManager.inst.AddData(property.InternalID, property);
            }
        }


        public void Clear()
        {
            if (Properties != null)
                Properties.Clear();
            if (PropertyIDs != null)
                PropertyIDs.Clear();
            if (ShortKey2ID != null)
                ShortKey2ID.Clear();
        }

        /// <summary>
        /// Retrieves the <see cref="PropertyDefinition">PropertyDefinition</see> for the specified 'Internal ID'.
        /// </summary>
        public PropertyDefinition this[long internalID]
        {
            get
            {
                // Returns null instead of throwing for an unknown internal id.
                return Properties.ContainsKey(internalID) ? Properties[internalID] : null;
            }
        }
        public string GetIDByShortKey(string key)
        {
            if(ShortKey2ID.ContainsKey(key))
            {
                return ShortKey2ID[key];
            }

            return string.Empty;
        }
        /// <summary>
        /// Retrieves the <see cref="PropertyDefinition">PropertyDefinition</see> for the specified 'ID'.
        /// </summary>
        public PropertyDefinition this[string ID]
        {
            get
            {
                // Two-step lookup, ID to internal id and then internal id to definition; null when
                // the ID is unknown.
                return PropertyIDs.ContainsKey(ID) ? Properties[PropertyIDs[ID]] : null;
            }
        }

        public bool Contains(string ID)
        {
            return PropertyIDs.ContainsKey(ID);
        }

        public bool Contains(long internalID)
        {
            return Properties.ContainsKey(internalID);
        }
	}
