CREATE TABLE Country (ID TEXT PRIMARY KEY, Name TEXT NOT NULL);
CREATE TABLE City (ID INTEGER PRIMARY KEY AUTOINCREMENT, CountryID TEXT NOT NULL, Name TEXT NOT NULL);
INSERT INTO Country VALUES ('FR', 'France'), ('ES', 'Spain');
INSERT INTO City (CountryID, Name) VALUES ('FR', 'Paris'), ('FR', 'Lyon'), ('ES', 'Madrid'), ('ES', 'Seville');
CREATE TABLE Product (ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT NOT NULL);
INSERT INTO Product (Name) VALUES ('Apple juice'), ('Apple pie'), ('Apricot jam'), ('Banana bread'), ('Blueberry muffin');
