// Stand-in for the R1Engine REST server: starts the in-memory server that ServerR1Engine builds.
R1EngineServer.ServerR1Engine.Crea(args).Run();
