global using CPDev.Public;
