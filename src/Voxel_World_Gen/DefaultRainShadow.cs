/*
 * Region that collects biome instances whose type name appears in requiredBiomes, then for each
 * position returns the last required biome whose UseHere accepts it. When none accepts, it falls
 * back by depth to requiredBiomes[1] or requiredBiomes[0]. Start must run before GetBiome so that
 * biomeByName is filled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Voxel_World_Gen
{
    public class DefaultRainShadow : IRegion
    {
        public Dictionary<string, IBiome> biomeByName = new Dictionary<string, IBiome>();
        public string[] requiredBiomes;

        public void Start(IBiome[] biomes)
        {
            // Biomes are matched by runtime type name. A second instance with the same name makes
            // Add throw because the key already exists.
            foreach (IBiome B in biomes)
            {
                foreach (string RBN in requiredBiomes)
                {
                    if (B.GetType().Name == RBN)
                    {
                        biomeByName.Add(RBN, B);
                    }
                }
            }
            // Required biomes that were not supplied are only logged, so GetBiome can later return
            // null for them.
            foreach (string RBN in requiredBiomes)
            {
                if (!biomeByName.ContainsKey(RBN))
                {
                    Debug.Log(GetType().Name + " Did not receive " + RBN);
                }
            }

            return;
        }

        public IBiome GetBiome(Vector3 P, Dictionary<string, float> noiseByName, int height)
        {
            string pickedBiome = "null";

            // Positions with y of -20 or lower skip every UseHere check and go straight to the
            // fallback.
            if ((int)P.y > -20) // am I within the bounds of the world
            {
                // Later entries overwrite earlier matches, so the last accepting biome in
                // requiredBiomes wins.
                for (int i = 0; i < requiredBiomes.Length; i++)
                {
                    if (biomeByName.ContainsKey(requiredBiomes[i]) && biomeByName[requiredBiomes[i]].UseHere(P, noiseByName, height))
                    {
                        pickedBiome = requiredBiomes[i];
                    }
                }

            }

            if (pickedBiome == "null" || pickedBiome == null) // if no one fits its surface else under mine
            {
                // The fallback needs at least two entries in requiredBiomes. Above height minus
                // minDepthForAboveBiomes it uses index 1, otherwise index 0.
                if (P.y > height - World.minDepthForAboveBiomes)
                {
                    pickedBiome = requiredBiomes[1];
                }
                else
                {
                    pickedBiome = requiredBiomes[0];
                }
            }

            // GetValueOrDefault returns null when the picked name was never received in Start.
            return biomeByName.GetValueOrDefault(pickedBiome);
        }
    }
}
