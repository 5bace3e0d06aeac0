CREATE TABLE IF NOT EXISTS platforms (
    id smallint PRIMARY KEY
);
