// Lets the tests reach the stand-ins' internal parts (a paying store is made by test code only).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]
