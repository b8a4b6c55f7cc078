// Stand-in for the product's agent (litagent.exe, the program in the user's session that the
// engine and the monitor send commands to), which is not part of this code. It serves the agent
// pipe, prints each line it receives and exits after the line "Exit".
using System;
using System.IO;
using System.IO.Pipes;

class AgentStandIn
{
    // The name Env.GetAgentPipe() gives.
    private const string AgentPipe = "litPipe";

    static void Main()
    {
        Console.WriteLine("Listening on pipe " + AgentPipe);
        while (true)
        {
            using (var pipe = new NamedPipeServerStream(AgentPipe, PipeDirection.In))
            {
                pipe.WaitForConnection();
                var reader = new StreamReader(pipe);
                for (string line; (line = reader.ReadLine()) != null; )
                {
                    Console.WriteLine(line);
                    if (line == "Exit")
                        return;
                }
            }
        }
    }
}
