// The files mark their inlined closure parameters [InlineIfTorvalio]: the F# compiler's
// InlineIfLambda attribute (FSharp.Core) under the name the code uses.
global using InlineIfTorvalioAttribute = Microsoft.FSharp.Core.InlineIfLambdaAttribute;
