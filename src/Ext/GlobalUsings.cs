// FastArray<T> lives in System.Collections.Generic; several game files use it without importing it.
global using System.Collections.Generic;
