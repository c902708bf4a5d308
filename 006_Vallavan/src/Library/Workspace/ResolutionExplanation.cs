// The WPF app's own library: why a package resolution did not take a candidate module, as the
// workspace startup explains it.
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;

namespace Vallavan.Workspace
{
    public static partial class ResolutionExplanation
    {
        /// <summary>A requirement a candidate module does not meet: the constraint, and the version the candidate has.</summary>
        [Serializable]
        public sealed record Rejection(TraceableVersionConstraint Constraint, Version Has);

        /// <summary>
        /// The requirements of the required modules that name the candidate (by its id, or the base
        /// application by name) and that its version does not satisfy; none when it meets them all.
        /// </summary>
        public static FSharpList<Rejection> rejections(FSharpMap<ModuleRef, RequiredModuleStatus> modules, Module candidate)
        {
            var result = new List<Rejection>();
            foreach (KeyValuePair<ModuleRef, RequiredModuleStatus> required in modules)
            {
                if (!WorkspaceModuleExtensions.Matches(candidate, required.Key))
                {
                    continue;
                }

                foreach (TraceableVersionConstraint constraint in required.Value.Constraints)
                {
                    if (!constraint.Constraint.IsSatisfiedBy(candidate.Version))
                    {
                        result.Add(new Rejection(constraint, candidate.Version));
                    }
                }
            }

            return ListModule.OfSeq(result);
        }

        /// <summary>"Name by Publisher requires >= 2.0.0.0, has 1.0.0.0".</summary>
        public static string rejectionText(Rejection rejection)
        {
            Module source = rejection.Constraint.SourceModule;
            return source.Name + " by " + source.Publisher + " requires " + rejection.Constraint.Constraint + ", has " + rejection.Has;
        }
    }
}
