/*
 * Replaces the level's node list with Count new nodes, each placed within WithinRadius of the
 * origin and given a random core count.
 */
using DalmeLio.Unity;
using DalmeLio.Unity.NPack;
using System;
using System.Linq;
using UnityEngine;
using Hackeon.Models;

namespace Hackeon.Service.Mutators
{
    public class CreateNodesWithinRadiusOfOrigin : IMutator<Level>
    {
        void IMutator<Level>.Mutate(Level mutable)
        {
            mutable.Nodes = new System.Collections.Generic.List<Node>(MutatorParams.Count);

            for (var i = 0; i < MutatorParams.Count; ++i)
            {
                // The level seed plus the node's index seeds each generator, so node i comes out
                // the same regardless of the other nodes.
                var seed = mutable.Seed.Concat(new[] {i}).ToArray();
                System.Random rand = new MersenneTwister(seed);

                var pos = rand.InsideUnitSphere() * MutatorParams.WithinRadius;

                // The upper bound is exclusive per System.Random, so each node gets 1 to 9 cores.
                var cores = rand.Next(1, 10);

                var node = new Node
                {
                    Seed = seed,
                    Position = pos,
                    Cores = cores
                };

                mutable.Nodes.Add(node);
            }
        }
    }
}
