// The code names the execution context through VALNEVIK.JalviBex.API (and VALNEVIK.Huxley.API.Operations); the
// platform stand-in declares it in VALNEVIK.Huxley.API.Core, where the query repositories import it.
global using IExecutionContext = VALNEVIK.Huxley.API.Core.IExecutionContext;
