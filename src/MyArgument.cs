/*
 * Reads the process command line into counters: each argument after the program path is lowercased
 * and compared with /i, /u, 1, /exit and /pt, and each match adds one to its field. A repeated
 * flag therefore gives a count above 1, and unknown arguments are ignored.
 */
using System;

namespace ControlCenterDaemon
{
    class MyArgument
    {
        public int is_install = 0;
        public int is_uninstall = 0;
        public int is_launch_first_time = 0;
        public int is_close_program = 0;
        public int is_PT_mode = 0;
        public bool parse_args()
        {
            int index = 0;
            foreach (string arg in System.Environment.GetCommandLineArgs())
            {
                if(index > 0)//skip program path
                {
                    string cmd_l = arg.ToLower();
                    MyDebug.show("cmd_l = " + cmd_l);
                    if (cmd_l == "/i")
                    {
                        is_install += 1;
                    }
                    else if (cmd_l == "/u")
                    {
                        is_uninstall += 1;
                    }
                    else if (cmd_l == "1")
                    {
                        is_launch_first_time += 1;
                    }
                    else if(cmd_l == "/exit")
                    {
                        is_close_program += 1;
                    }
                    else if(cmd_l == "/pt")
                    {
                        is_PT_mode += 1;
                    }
                }
                index++;
            }

            // Always returns true, so callers learn the outcome only from the counters.
            return true;
        }
    }
    class MyDebug
    {
        public static void show(string message)
        {
        }
    }
}
