using System;

namespace Stealer
{
#if WINDOWS || XBOX
    static class Program
    {
        
        /// The main entry point for the application.
        static void Main(string[] args)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                
                    using (BaseGame game = new BaseGame())
                    {
                        game.Run();
                    }
                
            }
            else
            {
                try
                {
                    using (BaseGame game = new BaseGame())
                    {
                        game.Run();
                    }
                }
                catch (System.Exception e)
                {
                    using (ExceptionGame game = new ExceptionGame(e))
                    {
                        game.Run();
                    }
                }
            }
        }
    }
#endif
}
